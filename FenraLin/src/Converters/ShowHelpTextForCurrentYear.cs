/*
 * Decides whether a real-time sub-balance shows help text. It returns true only when the value is
 * a RealTimeSubBalance of the current-year type, its remaining total is below zero and its salary
 * part id is in the list below. Any other value, including null, gives false.
 */
using System;
using System.Globalization;
using System.Linq;
using FenraLin.Database.Models.Enums;
using FenraLin.ViewModels;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class ShowHelpTextForCurrentYear : IValueConverter
    {
        /// <summary>
        /// Salary part ids that qualify; any id not in this array gives false.
        /// </summary>
        private readonly int[] _holidaySalaryParts = {4643, 4644};
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is OverviewPageViewModel.RealTimeSubBalance item &&
                item.SubBalanceType == SubBalanceType.CurrentYear &&
                item.TotalRemaining < 0.0f &&
                _holidaySalaryParts.Contains(item.SalaryPartId))
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
