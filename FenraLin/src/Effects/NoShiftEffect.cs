using Xamarin.Forms;

namespace FenraLin.Effects
{
    /// <summary>
    /// Asks the platform to show every tab of a bottom tab bar with its title, instead of shifting
    /// the unselected ones to icons only. A platform without the "FenraLin.NoShiftEffect" effect
    /// leaves the tabs as they are.
    /// </summary>
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("FenraLin.NoShiftEffect")
        {
        }
    }
}
