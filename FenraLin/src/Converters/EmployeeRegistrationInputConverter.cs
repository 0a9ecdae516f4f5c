/*
 * Produces the short summary text for a user input, a salary entry or an absence entry on the
 * approval screens. Each branch picks a value and a unit description, then passes them to
 * HintToText. That method formats buffer and override amounts as currency in a fixed Danish
 * culture, and shows everything else as a number followed by the description. Entries with no
 * elements show nothing. Salary entries with several elements collapse to "...", while absence
 * entries add up all their durations.
 */
using System;
using System.Globalization;
using System.Linq;
using DryIoc;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Extensions;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Models;
using FenraLin.ViewModels;
using Xamarin.Forms;

namespace FenraLin.Converters
{
    public class EmployeeRegistrationInputConverter : IValueConverter
    {
        private static readonly ITranslationProvider TranslateProvider = App.AppContainer.Resolve<ITranslationProvider>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is DetailApprovalPageViewModel.UserInput userInput)
            {
                // Only the two money types are reformatted; any other input type returns its
                // stored value string unchanged.
                if(userInput.Type == SalaryInputType.Buffer || userInput.Type == SalaryInputType.OverrideAmount)
                {
                    return HintToText(userInput.Type, userInput.Value, userInput.Name);
                }
                return userInput.Value;
            }
            else if(value is EmployeeSalaryDisplayEntry salary)
            {
                if(salary.Elements.Count == 0)
                {
                    return "";
                }
                else if(salary.Elements.Count == 1)
                {
                    var element = salary.Elements.First();

                    var resourceType = salary.ResourceType;
                    var description = "";
                    // Resource types other than the three listed leave the description empty, so
                    // the result is the number followed by a lone space.
                    switch(resourceType)
                    {
                        case ResourceType.Hours:
                            description = (TranslateProvider.TokenToText("Unit.Hours", "timer"));
                            break;
                        case ResourceType.Days:
                            description = (TranslateProvider.TokenToText("Unit.Days", "dage"));
                            break;
                        case ResourceType.Coverage:
                            description = CreateDescription(element);
                            break;
                    }
                    // The element's own type decides the format, so a single element of a money
                    // type becomes currency even when the entry's resource type is hours.
                    return HintToText(element.ElementType, element.Value, description);
                }
                else
                {
                    return "...";
                }
            }
            else if(value is EmployeeAbsenceDisplayEntry absence)
            {
                if(absence.Elements.Count == 0)
                {
                    return "";
                }
                else
                {
                    //We have to summerize multiple entries
                    var duration = absence.Elements.First().Duration;

                    // Starts at index 1 because the first duration already seeded the total; for
                    // example, durations 1.5 and 2 sum to 3.5.
                    for(var i = 1; i < absence.Elements.Count; i++)
                    {
                        duration += absence.Elements[i].Duration;
                    }
                    var resourceType = absence.AbsenceType.ResourceType;
                    var description = "";
                    switch(resourceType)
                    {
                        case ResourceType.Hours:
                            description = (TranslateProvider.TokenToText("Unit.Hours", "timer"));
                            break;
                        case ResourceType.Days:
                            description = (TranslateProvider.TokenToText("Unit.Days", "dage"));
                            break;
                        default:
                            // For any other resource type, the enum member name itself is shown as
                            // the unit.
                            description = absence.AbsenceType.ResourceType.ToString();
                            break;
                    }

                    // Always formatted as a quantity. Invariant culture keeps a period as the
                    // decimal separator whatever the device culture, e.g. "3.5", before
                    // TrimDecimal processes it.
                    return HintToText(SalaryInputType.Quantity, duration?.ToString(CultureInfo.InvariantCulture), description);
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Buffer and OverrideAmount go to currency formatting; every other type is shown as a
        /// number plus description.
        /// </summary>
        private static string HintToText(SalaryInputType elementType, string value, string description) => elementType switch
        {
            SalaryInputType.Buffer => AmountToText(value),
            SalaryInputType.OverrideAmount => AmountToText(value),
            _ => UnitToText(value, description),
        };

        private static string AmountToText(string value)
        {
            // The Danish culture is fixed here, so currency output ignores both the culture passed
            // to Convert and the device setting.
            var cultureInfo = CultureInfo.CreateSpecificCulture("da-DK");
            return value.GetAsFloat().ToString("C", cultureInfo) ?? "";// Added ?? "" because of an exception in release that didn't occur in debug
        }

        /// <summary>
        /// The separating space is added even when the description is empty.
        /// </summary>
        private static string UnitToText(string value, string description) => TrimDecimal(value) + " " + description;

        /// <summary>
        /// Public so other code can reuse the same number display; it only delegates to
        /// DisplayHelper.
        /// </summary>
        public static string TrimDecimal(string value)
        {
            return DisplayHelper.RemoveTrailingZerosFromNumericValue(value);
        }
        private string CreateDescription(SalaryRegistrationElement input)
        {
            // The check ignores case, but removal only matches "antal " and "Antal " with a
            // trailing space. So "Antal km" becomes "km", while "ANTAL km" is returned unchanged.
            if (input.Description.ToLower().Contains("antal"))
            {
                return input.Description.Replace("antal ","").Replace("Antal ", "");
            }
            else
            {
                return input.Description;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
