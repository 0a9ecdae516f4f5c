using System;
using System.Threading.Tasks;
using FenraLin.Interfaces;
using FenraLin.UserControls;
using Prism.Navigation;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using ZXing.Mobile;

namespace FenraLin.Views
{
    public partial class OverviewPage : StyledPage, INavigationAware
    {
        private Expander _previouslyExpanded;

        /// <summary>
        /// True while the full text is shown, so the next tap on the text shortens it again.
        /// </summary>
        private bool _isReadMoreActive;
        /// <summary>
        /// Set from the section expanded last, so it is shared by all sections.
        /// </summary>
        private bool _hasReadMoreText;

        private static readonly ITranslationProvider TranslateProvider = CrossBase.TranslateProvider;

        public OverviewPage()
        {
            InitializeComponent();

            IconImageSource = "overview";

            var scanner = new MobileBarcodeScanner();
            TestAsync(scanner);
        }

        async Task TestAsync(MobileBarcodeScanner scanner)
        {
        }

        private void OnReadMoreTapped(object sender, EventArgs e)
        {
            if (!(sender is ExtLabel label)) return;
            if (!_hasReadMoreText) return;

            if (_isReadMoreActive)
            {
                SetReadMoreSettings(label);
            }
            else
            {
                SetReadLessSettings(label);
            }

            // The tap gesture passes the owning expander as its parameter so its height can follow
            // the new text length.
            if (((TappedEventArgs)e).Parameter is Expander expder)
            {
                expder.ForceUpdateSize();
            }
        }
        private void OnLabelTapped(object sender, EventArgs e)
        {
            if (!(((TappedEventArgs)e).Parameter is Expander expander)) return;

            expander.IsExpanded = !expander.IsExpanded;

            var hintLabel = (ExtLabel)expander.FindByName("hintText");
            var heightrequestSet = !string.IsNullOrEmpty(hintLabel?.FormattedText?.Spans[0]?.Text);

            if (expander.IsExpanded)
            {
                if (heightrequestSet)
                {
                    // Only hints longer than 100 characters get the "read more" link; a
                    // 100-character hint is shown in full.
                    if (hintLabel.FormattedText.Spans[0].Text.Length > 100)
                    {
                        _hasReadMoreText = true;
                        SetReadMoreSettings(hintLabel);
                    }
                    else
                    {
                        _hasReadMoreText = false;
                        SetReadLessSettings(hintLabel);
                    }

                    // The expander keeps its old height after the text changes unless it is
                    // measured again.
                    expander.ForceUpdateSize();
                }

                // Only the opening of a section closes the previous one; collapsing a heading
                // leaves the previous reference in place.
                if (_previouslyExpanded != null && _previouslyExpanded != expander)
                {
                    _previouslyExpanded.IsExpanded = false;
                }

                _previouslyExpanded = expander;
            }
        }

        private void SetReadMoreSettings(ExtLabel label)
        {
            // The second span holds only the link text, and the first span holds the hint itself.
            label.FormattedText.Spans[1].Text = " " + TranslateProvider.TokenToText("System.ReadMore", "read more");
            label.LineBreakMode = LineBreakMode.MiddleTruncation;
            _isReadMoreActive = false;
        }

        private void SetReadLessSettings(ExtLabel label)
        {
            label.FormattedText.Spans[1].Text = string.Empty;
            label.LineBreakMode = LineBreakMode.NoWrap;
            _isReadMoreActive = true;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
