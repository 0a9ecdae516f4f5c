/*
 * Subclasses TypeSelectionPage without adding members, so all behaviour is inherited unchanged.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
	public class SalarySelectionPage : TypeSelectionPage
	{
		public SalarySelectionPage()
		{
		}
	}
}
