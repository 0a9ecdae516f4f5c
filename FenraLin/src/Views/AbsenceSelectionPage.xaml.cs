/*
 * Declares a page subtype that adds no members to TypeSelectionPage.
 */
namespace FenraLin.Views
{
    public class AbsenceSelectionPage : TypeSelectionPage
    {
        /// <summary>
        /// The parameterless base constructor runs implicitly before this empty body.
        /// </summary>
        public AbsenceSelectionPage()
        {
        }
    }
}
