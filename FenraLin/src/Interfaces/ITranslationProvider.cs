/*
 * Maps a translation token to text; each caller supplies its own default text.
 */
namespace FenraLin.Interfaces
{
    public interface ITranslationProvider
    {
        string TokenToText(string token, string defaultText);
    }
}
