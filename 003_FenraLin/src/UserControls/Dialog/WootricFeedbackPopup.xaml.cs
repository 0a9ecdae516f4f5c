using System;
using System.Linq;
using FenraLin.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.UserControls.Dialog {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WootricFeedbackPopup : PopupPage {
        /// <summary>
        /// Bindable wrapper over RatingSelectedCommandProperty, so XAML can bind each rating
        /// label's tap to the command set in the constructor.
        /// </summary>
        public Command<object> RatingSelectedCommand {
            get {
                return (Command<object>)GetValue(RatingSelectedCommandProperty);
            }
            set {
                SetValue(RatingSelectedCommandProperty, value);
            }
        }

        private bool _hasAnimatedIn;

        public WootricFeedbackPopup() {
            InitializeComponent();
            RatingSelectedCommand = new Command<object>(OnSelectedRating);
        }

        private void OnSelectedRating(object s) {
            // Only ExtLabel children count, so the parameter is used as an index into this list; a
            // value outside 0 to count minus one throws.
            var labelsInRating = RatingsContainer.Children.Where(c => c is ExtLabel).ToList();

            foreach (var labelInRating in labelsInRating) {
                var label = (ExtLabel)labelInRating;
                label.BackgroundColor = (Color)Application.Current.Resources["blue-05"];
                label.TextColor = (Color)Application.Current.Resources["primary-blue"];
            }

            // Each call first resets every label to the unselected colours, so only one score
            // stays highlighted.
            labelsInRating[Convert.ToInt16(s)].BackgroundColor = (Color)Application.Current.Resources["primary-blue"];
            ((ExtLabel)labelsInRating[Convert.ToInt16(s)]).TextColor = Color.White;

            ForceLayout();

            ((WootricFeedbackPopupViewModel)BindingContext).Rating = Convert.ToInt16(s);

            // The comments area opens on the first choice only; later choices just move the
            // highlight.
            if (!_hasAnimatedIn)
                AnimateInBottomHalf();
        }

        void AnimateInBottomHalf() {
            _hasAnimatedIn = true;

            // The target height comes from measuring CommentsLayout against a 1000 by 1000
            // constraint, and the scroll view grows from 0 to that height over 1000 ms.
            var finalHeight = CommentsLayout.Measure(1000, 1000, MeasureFlags.IncludeMargins).Request.Height;
            var sizeAnimation = new Animation(v => CommentsScrollView.HeightRequest = v, 0, finalHeight, Easing.CubicInOut);
            sizeAnimation.Commit(this, "animateInComments", length: 1000, rate: 16);
        }
    }
}
