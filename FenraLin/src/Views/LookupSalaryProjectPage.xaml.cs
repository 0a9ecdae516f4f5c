/*
 * Code-behind for a scrollable lookup page that clicks its load-more button when scrolled to the
 * bottom, and runs a search and jumps to the matching section whenever the search text changes.
 */
using Xamarin.Forms;

namespace FenraLin.Views
{
    public partial class LookupSalaryProjectPage
    {
        public LookupSalaryProjectPage()
        {
            InitializeComponent();
        }

        private void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
        {
            if (sender is ScrollView view)
            {
                // The largest ScrollY is content height minus viewport height, less one unit of
                // slack; for example, content 1000 and view 600 trigger at ScrollY 399 or more.
                if (view.ScrollY >= (view.ContentSize.Height - view.Height - 1))
                {
                    LoadMoreButton.SendClicked();
                }
            }
        }

        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is SearchBar searchBar)
            {
                // The search runs on every text change, including clearing, before the scroll
                // target is chosen.
                SearchButton.SendClicked();
                // Cleared text with visible suggestions shows the suggestion section; otherwise
                // the results list is shown, without animation and without awaiting.
                if (string.IsNullOrEmpty(searchBar.Text) && SuggestItemsLabel.IsVisible)
                {
                    ScrollView.ScrollToAsync(SuggestItemsLabel, ScrollToPosition.Start, false);
                }
                else
                {
                    ScrollView.ScrollToAsync(ItemsLabel, ScrollToPosition.Start, false);
                }
            }
        }
    }
}
