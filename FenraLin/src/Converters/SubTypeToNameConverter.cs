/*
 * Builds a display name for a real-time sub-balance from its customer-specific name and its type.
 * For the previous-year and current-year types, a translated suffix is added to the name. The
 * not-processed type replaces the name with its own translated label, and any other type returns
 * the name unchanged. The Danish constants are the default texts passed with each translation
 * token.
 */
using System;
using System.Globalization;
using DryIoc;
using FenraLin.Database.Models.Enums;
using FenraLin.ViewModels;
using Xamarin.Forms;
using FenraLin.Interfaces;

namespace FenraLin.Converters
{
    public class SubTypeToNameConverter : IValueConverter
    {
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();
        private const string CurrentYear = "indeværende år";
        private const string PreviousYear = "tidligere år";
        private const string NotProcessed = "Ikke lønbehandlet";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value returns an empty string before the type check.
            if (value == null)
            {
                return string.Empty;
            }


            // For a value that is not a RealTimeSubBalance, the type stays at the enum default and
            // the name stays empty, so the result is decided by whichever case, if any, that
            // default matches.
            var subBalanceType = default(SubBalanceType);
            var subBalanceName = string.Empty;
            if (value is OverviewPageViewModel.RealTimeSubBalance realTimeSubBalance)
            {
                subBalanceType = realTimeSubBalance.SubBalanceType;
                subBalanceName = realTimeSubBalance.CustomerSpecificName;
            }

            switch (subBalanceType)
            {
                case SubBalanceType.NotProcessed:
                    // The customer-specific name is discarded for this type.
                    subBalanceName = TranslateProvider.TokenToText("RealTime.SubBalance.NotProcessed", NotProcessed);
                    break;
                case SubBalanceType.PreviousYear:
                    // Joined with a space, so "Ferie" gives "Ferie tidligere år" with the default
                    // text; an empty name leaves a leading space.
                    subBalanceName = subBalanceName + " " + TranslateProvider.TokenToText("RealTime.SubBalance.PreviousYear", PreviousYear);
                    break;
                case SubBalanceType.CurrentYear:
                    subBalanceName = subBalanceName + " " + TranslateProvider.TokenToText("RealTime.SubBalance.CurrentYear", CurrentYear);
                    break;
            }

            return subBalanceName;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
