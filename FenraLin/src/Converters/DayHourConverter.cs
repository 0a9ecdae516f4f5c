/*
 * Turns a real-time balance or sub-balance into the translated unit word shown after its remaining
 * amount. It chooses singular or plural, and day or hour, from the balance's own fields. Only
 * conversion toward the view is supported.
 */
using System;
using System.Globalization;
using DryIoc;
using FenraLin.Interfaces;
using FenraLin.ViewModels;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class DayHourConverter : IValueConverter
    {
        /// <summary>
        /// Resolved once from the app container when the class is first used, so an
        /// ITranslationProvider must be registered before any binding touches this converter.
        /// </summary>
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var units = 0f;
            // The value -1 stays for inputs that are neither balance type, and the switch below
            // treats it as hours.
            var unitType = -1;

            if (value is OverviewPageViewModel.RealTimeBalance balance)
            {
                units = balance.TotalRemaining;
                unitType = balance.BalanceUnit;
            }
            else if (value is OverviewPageViewModel.RealTimeSubBalance subBalance)
            {
                units = subBalance.TotalRemaining;
                unitType = subBalance.BalanceUnit;
            }

            // Only exactly 1 is singular, so 0 or 1.5 take the plural form. Example:
            // TotalRemaining 1 with BalanceUnit 0 gives the Unit.Day token, while 2 with
            // BalanceUnit 1 gives Unit.Hours.
            var isSingle = units == 1;
            var isDays = unitType == 0;

            return isSingle switch
            {
                true when isDays => (TranslateProvider.TokenToText("Unit.Day", "dag")),
                true => (TranslateProvider.TokenToText("Unit.Hour", "time")),
                _ when !isDays => (TranslateProvider.TokenToText("Unit.Hours", "timer")),
                _ => TranslateProvider.TokenToText("Unit.Days", "dage")
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
