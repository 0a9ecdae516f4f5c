namespace FenraLin.UserControls
{
    /// <summary>
    /// The app font family for each FontStyleOption, as ExtDateEntry names them; Regular and
    /// Undefined give the regular family.
    /// </summary>
    internal static class ExtFonts
    {
        public static string Family(FontStyleOption fontStyle)
        {
            switch (fontStyle)
            {
                case FontStyleOption.Light:
                    return "GalbemexLight";
                case FontStyleOption.Italic:
                    return "GalbemexItalic";
                case FontStyleOption.Bold:
                    return "GalbemexBold";
                case FontStyleOption.SemiBold:
                    return "GalbemexSemiBold";
                case FontStyleOption.ExtraBold:
                    return "GalbemexExtraBold";
                default:
                    return "GalbemexRegular";
            }
        }
    }
}
