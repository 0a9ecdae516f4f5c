/*
 * Formats an entry's amount with its unit for display. Sickness or company absences spanning
 * several days show their date span instead. Otherwise the resource type chooses hours, days,
 * kilometres, currency or a bare number.
 */
using System;
using System.Globalization;
using DryIoc;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Interfaces;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryToAmountConverter : IValueConverter
    {
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry) {

                var fromDate = entry.FromDate.Date;
                var toDate = entry.ToDate.Date;
                // Compared on calendar dates, so a span within one day falls through to the
                // amount. Example: an absence over three days fills "dd.MM" of its first and last
                // day into the two placeholders of the Duration.Registration text.
                if (fromDate < toDate && (entry.Type == DisplayType.SicknessAbsence || entry.Type == DisplayType.CompanyAbsence))
                    return string.Format(TranslateProvider.TokenToText("Duration.Registration", "Registrering fra {0} - {1}"), $"{fromDate:dd.MM}", $"{toDate:dd.MM}");

                switch (entry.ResourceType)
                {
                    case Database.Models.Enums.ResourceType.Hours:
                        // The "0.##" format keeps at most two decimals and drops trailing zeros,
                        // e.g. 7.456 becomes 7.46 and 8.0 becomes 8. No culture is passed, so the
                        // current culture picks the decimal separator.
                        return entry.Amount.ToString("0.##") + " " + TranslateProvider.TokenToText("Unit.Hours", "timer");

                    case Database.Models.Enums.ResourceType.Days:
                        return entry.Amount.ToString("0.##") + " " + TranslateProvider.TokenToText("Unit.Days", "dage");

                    case Database.Models.Enums.ResourceType.Km:
                        return entry.Amount.ToString("0.##") + " km";

                    case Database.Models.Enums.ResourceType.Amount:
                        return GetAmount(entry);

                    case Database.Models.Enums.ResourceType.Coverage:
                        return entry.Amount.ToString("0.##") ?? "";

                    case Database.Models.Enums.ResourceType.Undefined:
                        return entry.Amount.ToString("0.##") ?? "";

                    default:
                        return "";

                }
            }
            return "";
        }
        /// <summary>
        /// Internal and static so other code can reuse the currency text; the Danish culture is
        /// fixed regardless of device settings.
        /// </summary>
        internal static string GetAmount(DisplayEntry entry)
        {
            var cultureInfo = CultureInfo.CreateSpecificCulture("da-DK");
            return entry.Amount.ToString("C", cultureInfo) ?? "";// Added ?? "" because of an exception in release that didn't occur in debug
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
