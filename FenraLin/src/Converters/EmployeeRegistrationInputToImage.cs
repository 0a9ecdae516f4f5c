/*
 * Maps a user input to an image name. Buffer and override amount inputs get the amount icon, every
 * other input type gets the work-hours icon, and any other value yields an empty string.
 */
using System;
using System.Globalization;
using FenraLin.Models;
using FenraLin.ViewModels;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EmployeeRegistrationInputToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is DetailApprovalPageViewModel.UserInput userInput)
            {
                switch (userInput.Type)
                {
                    case SalaryInputType.Buffer:
                    case SalaryInputType.OverrideAmount:
                        return "report_amount";
                    default:
                        return "report_work_hours";
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
