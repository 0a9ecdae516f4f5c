/*
 * String constants for a module key and two security-function keys, grouped in two internal static
 * classes.
 */
namespace FenraLin.Models
{
    internal static class ModuleStrings
    {
        public const string PayingCustomerForApp = "WebModule";
    }

    internal static class SecurityFunctionStrings
    {
        public const string EmployeeAbsence = "MyAbsences";
        public const string EmployeeSalary = "MyVariables";
    }
}
