/*
 * Registers the app's Realm model classes with Realm's default schema in one explicit list.
 */
using System;
using Realms;
using Realms.Schema;

/// <summary>
/// Only classes listed here join the default schema, so a new model class must be added to this
/// array or the default schema will not include it.
/// </summary>
internal class RealmModuleInitializer
{
    /// <summary>
    /// The Preserve attribute stops a linker from stripping this method. Its registration needs to
    /// run before a Realm is opened with the default schema, so that all of these types are part of
    /// it.
    /// </summary>
    [PreserveAttribute]
    public static void Initialize() => RealmSchema.AddDefaultTypes(new Type[]
    {
        typeof(FenraLin.Database.Models.AbsenceRegistrationElement),
        typeof(FenraLin.Database.Models.AbsenceType),
        typeof(FenraLin.Database.Models.CompanyAbsenceEntry),
        typeof(FenraLin.Database.Models.SickLeaveEntry),
        typeof(FenraLin.Database.Models.VacationEntry),
        typeof(FenraLin.Database.Models.Audit),
        typeof(FenraLin.Database.Models.FileAttachment),
        typeof(FenraLin.Database.Models.Project),
        typeof(FenraLin.Database.Models.ProjectAbsence),
        typeof(FenraLin.Database.Models.ProjectSalary),
        typeof(FenraLin.Database.Models.RealTimeBalance),
        typeof(FenraLin.Database.Models.RealTimeSetupSubCategory),
        typeof(FenraLin.Database.Models.RealTimePeriod),
        typeof(FenraLin.Database.Models.RealTimeSubBalance),
        typeof(FenraLin.Database.Models.EmployeeSalaryEntry),
        typeof(FenraLin.Database.Models.EmployeeSalaryType),
        typeof(FenraLin.Database.Models.ElementInput),
        typeof(FenraLin.Database.Models.SalaryEntry),
        typeof(FenraLin.Database.Models.SalaryRegistrationElement),
        typeof(FenraLin.Database.Models.SalaryType),
        typeof(FenraLin.Database.Models.User),
        typeof(FenraLin.Database.Models.Absence.EmployeeAbsenceEntry),
        typeof(FenraLin.Database.Models.Absence.EmployeeAbsenceType),
    });
}
