/*
 * Creates a StyledPage whose layout the constructor loads from XAML through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views {
	public partial class LookupAbsenceTypePage : global::FenraLin.UserControls.StyledPage {
		public LookupAbsenceTypePage() {
			InitializeComponent();
		}
	}
}
