/*
 * Declares a page that reuses TypeSelectionPage as is, adding no behavior.
 */
namespace FenraLin.Views
{
    public class ProjectSelectionPage : TypeSelectionPage
    {
        public ProjectSelectionPage()
        {

        }
    }
}
