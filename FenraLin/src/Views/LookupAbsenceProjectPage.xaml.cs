/*
 * Turns reaching the bottom of the scroll view and each search-text change into clicks on the
 * page's load-more and search buttons, so whatever those buttons are wired to runs, then scrolls
 * the matching list into view.
 */
using Xamarin.Forms;

namespace FenraLin.Views
{
    public partial class LookupAbsenceProjectPage
    {
        public LookupAbsenceProjectPage()
        {
            InitializeComponent();
        }

        private void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
        {
            if (sender is ScrollView scrollView)
            {
                // Fires within one unit of the maximum offset; for example, content 1000 tall in a
                // 600-tall view triggers at ScrollY 399 or more.
                if (scrollView.ScrollY >= scrollView.ContentSize.Height - scrollView.Height - 1)
                {
                    LoadMoreButton.SendClicked();
                }
            }
        }

        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is SearchBar searchBar)
            {
                SearchButton.SendClicked();

                // Cleared text with suggestions showing jumps to the suggestion list; any other
                // text jumps to the results label.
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
