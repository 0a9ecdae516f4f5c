// Stand-in for Rg.Plugins.Popup's popup animations: the page's Animation says how the popup would
// move and fade in and out. Nothing is drawn here, so an animation only holds its settings.
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    public interface IPopupAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class MoveAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public uint DurationIn { get; set; }

        public uint DurationOut { get; set; }

        public bool HasBackgroundAnimation { get; set; }
    }
}
