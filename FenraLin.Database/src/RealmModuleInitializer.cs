/*
 * Registers the app's model classes, from absence and salary entries to balances and users, as
 * Realm's default schema types. Realms opened without an explicit type list then know these
 * classes. The second class only holds two version strings as constants.
 */
using Realms;
using Realms.Schema;

internal class RealmModuleInitializer
{
    /// <summary>
    /// Preserve tells the linker to keep this method. A new model class must be added to this list,
    /// or it is absent from the default schema.
    /// </summary>
    [Preserve]
    public static void Initialize()
        => RealmSchema.AddDefaultTypes(new[]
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

internal class FenraLinDatabase_ProcessedByFody
{
    internal const string FodyVersion = "6.5.2.0";

    internal const string Realm = "10.3.0.0";
}
