/*
 * Enumerations for salary registration: whether a salary code field is optional, required or
 * forbidden, what kind of value an element holds, and the registration type, whose Description
 * attributes carry display text.
 */
using System.ComponentModel;

namespace FenraLin.Integrations.HrApi.Entities.API
{
    public enum SalaryCodeFieldOption
    {
        Optional,
        Required,
        Forbidden
    }

    public enum SalaryRegistrationElementType
    {
        Unknown = 0,
        Units = 1,
        Rate = 2,
        Amount = 3,
        EmployeeProcent = 4,
        DontReduce = 5,
        EmployerPensionAmount = 6,
        EmployerPensionProcent = 7,
        Basis = 8,
        Total = 9,
        Year = 10,
        // The app posts and reads its registered values under these names.
        Quantity = Units,
        Time = Units,
        /// <summary>
        /// All three aliases share the value 1 with Units, so each compares equal to Units.
        /// </summary>
        Count = Units
    }

    public enum SalaryRegistrationTypeNumber
    {
        [DescriptionAttribute("Unknown")] Unknown = 0,
        [DescriptionAttribute("FAST")] Fixed = 1,
        [DescriptionAttribute("PERSONLIG SATS")] PersonalRate = 2,
        [DescriptionAttribute("VARIABEL")] Variable = 3,
        [DescriptionAttribute("VARIABELEFTREG")] VariableEfterReg = 4,
        // What the app registers itself.
        Recorded = VariableEfterReg,
    }
}
