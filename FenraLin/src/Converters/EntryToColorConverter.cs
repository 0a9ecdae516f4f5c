/*
 * Chooses a color for an entry from its absence group or its display type. The binding parameter
 * "true" selects the strong background color, and anything else selects the lighter -10 shade.
 * Colors come from the application resource dictionary, so each key used must exist there and hold
 * a Color.
 */
using System;
using System.Globalization;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EntryToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DisplayEntry entry)
            {
                // Non-string or null parameters become "false"; the comparison ignores case, so
                // "True" also selects background colors.
                var useBackgroundColor = (parameter as string ?? "false").ToLower() == "true";
                if (entry.Type == DisplayType.EmployeeAbsence)
                {
                    // Employee absences are colored by group, not by type. Vacation, holiday and
                    // care share the vacation colors, sickness uses the sickness or red keys,
                    // other uses the company-absence or green keys, and undefined is transparent.
                    // A group value outside the listed members throws ArgumentOutOfRangeException.
                    return ((EmployeeAbsenceDisplayEntry)entry).group switch
                    {
                        AbsenceGroup.Undefined => Color.Transparent,
                        AbsenceGroup.Vacation => useBackgroundColor ? (Color)Application.Current.Resources["vacationColor"] : (Color)Application.Current.Resources["orange-10"],
                        AbsenceGroup.Holiday => useBackgroundColor ? (Color)Application.Current.Resources["vacationColor"] : (Color)Application.Current.Resources["orange-10"],
                        AbsenceGroup.Care => useBackgroundColor ? (Color)Application.Current.Resources["vacationColor"] : (Color)Application.Current.Resources["orange-10"],
                        AbsenceGroup.Sickness => useBackgroundColor ? (Color)Application.Current.Resources["sicknessColor"] : (Color)Application.Current.Resources["red-10"],
                        AbsenceGroup.Other => useBackgroundColor ? (Color)Application.Current.Resources["companyabsenceColor"] : (Color)Application.Current.Resources["green-10"],
                        _ => throw new ArgumentOutOfRangeException()
                    };
                }
                // Salary and Self share the salary and blue keys, and any type not listed here is
                // transparent.
                return entry.Type switch
                {
                    DisplayType.SicknessAbsence => useBackgroundColor ? (Color)Application.Current.Resources["sicknessColor"] : (Color)Application.Current.Resources["red-10"],
                    DisplayType.RegularAbsence => useBackgroundColor ? (Color)Application.Current.Resources["vacationColor"] : (Color)Application.Current.Resources["orange-10"],
                    DisplayType.CompanyAbsence => useBackgroundColor ? (Color)Application.Current.Resources["companyabsenceColor"] : (Color)Application.Current.Resources["green-10"],
                    DisplayType.Salary => useBackgroundColor ? (Color)Application.Current.Resources["salaryColor"] : (Color)Application.Current.Resources["blue-10"],
                    DisplayType.Self => useBackgroundColor ? (Color)Application.Current.Resources["salaryColor"] : (Color)Application.Current.Resources["blue-10"],
                    _ => Color.Transparent,
                };
            }
            return Color.Transparent;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
