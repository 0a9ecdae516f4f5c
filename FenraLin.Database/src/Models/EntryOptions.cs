using Realms;

namespace FenraLin.Database.Models
{
    // Indicates the type of display element
    public enum DisplayType
    {
        All,
        Vacation,
        Sickness,
        CompanyAbsence,
        Salary,
        EmployeeSalary,
        EmployeeAbsence,
        EmployeeRegistrations,
        // The pages and converters name the same kinds otherwise.
        General = All,
        // The overview counts with it the employees' registrations awaiting the leader.
        ShiftPlan = EmployeeRegistrations,
        RegularAbsence = Vacation,
        SickLeave = Sickness,
        SicknessAbsence = Sickness,
        Self = EmployeeSalary,
        SalaryAccount = EmployeeRegistrations,
        EmployeeSalaryAndAbsence = EmployeeRegistrations
    }

    //Indicates the the action to be taken on update
    public enum DisplayAction
    {
        None,
       /// <summary>
       /// Mirrors SyncAction member for member; both start at None = 0.
       /// </summary>
       Create,
        Update,
        Delete
    }

// Universal Absence Type interface
    public interface ITypeSelection
    {
        //Key value of the selected element, plus searchable name plus the absence code used for selection
        string Id { get; set; }
        string Name { get; set; }
        int Code { get; set; }
    }

// Universal interface governing local entries of employee absence
    public interface IEntry
    {
        void FlagForDelete();
        void FlagForUpdate();
        void FlagForCreate();
        /// <summary>
        /// errMsg carries the failure text that goes with a Failed status.
        /// </summary>
        void SetSyncStatus(Enums.SyncStatus syncStatus, string errMsg);
    }
}
