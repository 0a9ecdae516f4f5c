/*
 * Defines a page that loads its markup-defined content, then sets its icon image source.
 */
namespace FenraLin.Views {
    
    
    /// <summary>
    /// ApprovalPage
    /// </summary>
    public partial class ApprovalPage : global::FenraLin.UserControls.StyledPage {
        
        public ApprovalPage() {
            this.InitializeComponent();
            // Assigned after InitializeComponent, so it replaces any icon value the markup may
            // set.
            this.IconImageSource = "approval";
        }
    }
}
