/*
 * Chooses an image name for an entry: by absence group for employee absences, and by display type
 * otherwise. Unmatched cases give an empty string.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry)
            {
                if (entry.Type == DisplayType.EmployeeAbsence)
                {
                    // Holiday, care and other all share the heart image, and undefined uses the
                    // help image.
                    return ((EmployeeAbsenceDisplayEntry)entry).group switch
                    {
                        AbsenceGroup.Undefined => "help",
                        AbsenceGroup.Vacation => "vacation",
                        AbsenceGroup.Holiday => "heart",
                        AbsenceGroup.Care => "heart",
                        AbsenceGroup.Sickness => "sickness",
                        AbsenceGroup.Other => "heart",
                        _ => string.Empty,
                    };
                }
                // Company absence has no case here, so it falls to the empty string.
                return entry.Type switch
                {
                    DisplayType.SicknessAbsence => "sickness",
                    DisplayType.RegularAbsence => "vacation",
                    DisplayType.Salary => "salary",
                    DisplayType.Self => "briefcase_white",
                    _ => string.Empty,
                };
            }
            return "";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
