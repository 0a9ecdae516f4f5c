using System;
using System.Linq;
using FenraLin.UserControls;
using Xamarin.Forms;

namespace FenraLin.Views
{
    public partial class EditMileagePage : StyledPage
    {
        public EditMileagePage() : base()
        {
            InitializeComponent();
        }

        private void EntryRowTapped(object o, EventArgs e)
        {
            Grid gridrow = o as Grid;
            if (gridrow != null)
            {
                // Only the first ExtEntry or ExtDateEntry child in the row gets focus; a row
                // without either does nothing.
                var entry = gridrow.Children.Where(c => c is ExtEntry 
                                                    || c is ExtDateEntry).FirstOrDefault() as VisualElement;
                entry?.Focus();
            }
        }
    }
}
