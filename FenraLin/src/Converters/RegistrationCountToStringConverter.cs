/*
 * Turns an integer registration count into a translated sentence for a binding. The token's text,
 * or the Danish default, is a format string whose {0} receives the count, so 3 gives "3
 * registreringer til godkendelse". Any value that is not an int gives an empty string.
 */
using System;
using System.Globalization;
using DryIoc;
using FenraLin.Extensions;
using FenraLin.Interfaces;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class RegistrationCountToStringConverter : IValueConverter
    {
        /// <summary>
        /// Resolved once, when the class is first used, so App.AppContainer must already have an
        /// ITranslationProvider registered.
        /// </summary>
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int numberOfRegistrations)
            {
                return string.Format(TranslateProvider.TokenToText("Approval.RegistrationsNeedingApproval", "{0} registreringer til godkendelse"), numberOfRegistrations);
            }

            return "";
        }

        /// <summary>
        /// One-way converter only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
