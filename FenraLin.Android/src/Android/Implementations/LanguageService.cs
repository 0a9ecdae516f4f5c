using System.Globalization;
using FenraLin.Interfaces;

namespace FenraLin.Android.Implementations
{
    /// <summary>
    /// The device's language, as its current culture gives it (e.g. "da").
    /// </summary>
    public class LanguageService : ILanguageService
    {
        public string GetCurrentLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }
}
