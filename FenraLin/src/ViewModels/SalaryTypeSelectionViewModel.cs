/*
 * Closes the generic type selection view model over salary types and their query, passing every
 * dependency unchanged to the base constructor and adding nothing of its own.
 */
using FenraLin.Database;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public class SalaryTypeSelectionViewModel : TypeSelectionPageViewModel<SalaryType, SalaryTypeQuery>
    {
        public SalaryTypeSelectionViewModel(Stream<SalaryType, SalaryTypeQuery> stream, ITranslationProvider translationProvider, NavigationHelper helper, IConnectivity connectivity) : base(stream, translationProvider, helper, connectivity)
        {
        }
    }
}
