namespace FenraLin.ViewModels.Base
{
    /// <summary>
    /// Base of view models whose texts come from the translation provider.
    /// </summary>
    public class TranslationViewModelBase : ViewModelBase
    {
    }
}
