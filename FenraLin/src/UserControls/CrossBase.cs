using DryIoc;
using FenraLin.Interfaces;

namespace FenraLin.UserControls
{
    /// <summary>
    /// Services the views reach without injection, taken from the app container.
    /// </summary>
    public static class CrossBase
    {
        public static ITranslationProvider TranslateProvider => App.AppContainer.Resolve<ITranslationProvider>();
    }
}
