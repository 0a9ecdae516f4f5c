/*
 * Contract that reports the current language as a string.
 */
namespace FenraLin.Interfaces
{
    public interface ILanguageService
    {
        string GetCurrentLanguage();
    }
}
