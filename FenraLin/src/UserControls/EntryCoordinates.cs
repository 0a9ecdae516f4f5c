/*
 * Enums for font style, text size and alignment choices. Each TextSizeOption member carries its
 * size as its value, such as FontM at 14, and Undefined is 0.
 */
namespace FenraLin.UserControls
{
    public enum FontStyleOption
    {
        Undefined, Regular, Italic, Light, Bold, SemiBold, ExtraBold
    }

    public enum TextSizeOption
    {
        Undefined = 0, FontXXL = 28, FontXL = 22, FontL = 17, FontM = 14, FontS = 13, FontXS = 12
    }

    public enum AlignStyleOption
    {
        Undefined, Left, Right, Center
    }
}
