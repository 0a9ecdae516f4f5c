/*
 * Labels an approval group with its count of values followed by the translated word for
 * registrations. For example, a group holding 3 values shows "3" and the
 * ApprovalPage.Registrations text. Any other value shows an empty string.
 */
using System;
using System.Globalization;
using DryIoc;
using FenraLin.Interfaces;
using FenraLin.ViewModels;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EmployeeRegistrationGroupConverter : IValueConverter
    {
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ApprovalPageViewModel.Grouping employee)
                return $"{employee.Values.Count} {(TranslateProvider.TokenToText("ApprovalPage.Registrations", "registreringer"))}";
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
