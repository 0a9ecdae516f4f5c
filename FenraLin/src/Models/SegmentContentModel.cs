/*
 * Plain holder that pairs display text with a view and an image.
 */
using Xamarin.Forms;

namespace FenraLin.Models
{
    public class SegmentContentModel
    {
        public string Display { get; set; }
        public View View { get; set; }
        public Image Image { get; set; }
    }
}
