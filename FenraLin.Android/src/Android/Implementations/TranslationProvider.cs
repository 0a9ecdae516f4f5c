using FenraLin.Interfaces;

namespace FenraLin.Android.Implementations
{
    /// <summary>
    /// The app's texts are written in Danish in the code itself, each beside its token; no other
    /// translation ships with the app, so a token reads as the text given with it.
    /// </summary>
    public class TranslationProvider : ITranslationProvider
    {
        public string TokenToText(string token, string defaultText)
        {
            return defaultText;
        }
    }
}
