/*
 * Builds a display name in the form "First Last (Initials)" from an entry carrying employee names,
 * trimming each part. Values of other types give an empty string.
 */
using System;
using System.Globalization;
using System.Text;
using FenraLin.Database.Models;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EmployeeRegistrationNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sb = new StringBuilder();

            if (value is DisplayEntryWithEmployeeName employee)
            {
                sb.Append(employee.FirstName.TrimEnd().TrimStart());
                sb.Append(" ");
                sb.Append(employee.LastName.TrimEnd().TrimStart());
                sb.Append(" ");
                // Initials made only of whitespace are treated as absent. The space after the last
                // name is still appended, so the result then ends in a space.
                if (!string.IsNullOrEmpty(employee.Initials.TrimEnd().TrimStart()))
                {
                    sb.Append("(" + employee.Initials.TrimEnd().TrimStart() + ")");
                }
                return sb.ToString();
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
