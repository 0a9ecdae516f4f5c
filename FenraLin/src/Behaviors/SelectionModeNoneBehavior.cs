/*
 * Keeps a CollectionView from holding a selection: on every selection change the handler sets the
 * attached view's SelectedItem back to null, so a tap still raises SelectionChanged for listeners
 * but no item stays selected.
 */
using Xamarin.Forms;

namespace FenraLin.Behaviors
{
    public class SelectionModeNoneBehavior : Behavior<CollectionView>
    {
        CollectionView AssociatedObject { get; set; }

        protected override void OnAttachedTo(CollectionView collectionView)
        {
            base.OnAttachedTo(collectionView);
            // The handler uses this stored reference rather than the event sender, so it must be
            // set before the subscription below.
            AssociatedObject = collectionView;
            collectionView.SelectionChanged += CollectionView_SelectionChanged;
        }

        protected override void OnDetachingFrom(CollectionView collectionView)
        {
            base.OnDetachingFrom(collectionView);
            collectionView.SelectionChanged -= CollectionView_SelectionChanged;
        }

        void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection != null)
            {
                // Clearing the selection here lets the same item be tapped again and raise another
                // change.
                AssociatedObject.SelectedItem = null;
            }
        }
    }
}
