using System;
using Realms;

namespace FenraLin.Database.Models.Enums
{
    public enum AbsenceGroup
    {
        Undefined = 0,
        Vacation = 1,
        Absence = 2,
        LeaveOfAbsence = 3,
        Sickness = 4,
        CompanyAbsence = 5,
        // The absence code tables and the pages name the same groups otherwise.
        VacationPaid = Vacation,
        Unpaid = LeaveOfAbsence,
        SickLeave = Sickness,
        Health = Sickness,
        Other = CompanyAbsence,
        RequireOnlineCheck = CompanyAbsence,
        Holiday = 6,
        Care = 7,
    }

    /// <summary>
    /// Pending is 0 here but 1 in ApprovalStatus, and Approved differs too, so values must not be
    /// cast between the two enums.
    /// </summary>
    public enum ApproveStatusMle
    {
        Unknown = -1,
        Pending = 0,
        Approved = 1,
        Rejected = 2,
        Transfered = 3,
        Processed = 4,
        Deleted = 5,
    }

    // Ente for Employee Absense state
    public enum ApprovalStatus
    {
        Undefined = -1,
        Approved = 0,
        Pending = 1,
        Rejected = 2,
        Processed = 3,
        // The pages and the sync name the same states otherwise.
        Created = Pending,
        AwaitingApproval = Pending,
        Unhandled = Pending,
        Disapproved = Rejected,
        Closed = Processed,
        WaitingForEmployee = 4,
        DeclinedByApprover = 5
    }

// Balance Unit enum (Days and Hours)
    public enum BalanceUnit
    {
        Undefined = -1,
        Days = 0,
        Hours = 1
    }

//    Resorce Type enum
    public enum ResourceType
    {
        Undefined = 0,
        Hour = 1,
        Day = 2,
        Kilometers = 3,
        Currency = 4,
        Amount = 5,
        // The pages, converters and the sync name the same units otherwise.
        None = Undefined,
        Hours = Hour,
        Hourly = Hour,
        Timer = Hour,
        Time = Hour,
        Units = Hour,
        Days = Day,
        Daily = Day,
        AllDay = Day,
        Km = Kilometers,
        Count = Kilometers,
        Both = Kilometers,
        Coverage = Currency
    }

// RealTime Data Models ENUM types

    // RealTime Period enum
    public enum PeriodType
    {
        Unknown,
        PreviousYears,
        CurrentYear,
        AllToDate
    }

    public enum SubBalanceType
    {
        ConfigurationBased = 0,
        MainCategoryAbsence = 1,
        SimulatedHoliday = 2,
        /// <summary>
        /// 98 and 99 are set apart from the 0-2 configuration values; stored numbers must keep
        /// these values.
        /// </summary>
        PreviousYears = 98,
        CurrentYear =99,
        // The balance pages and the sync name the same sub-balances otherwise: a balance's
        // current period is what was earned in previous years, its next period the current year.
        NotProcessed = SimulatedHoliday,
        PreviousYear = PreviousYears,
        CurrentPeriod = PreviousYears,
        NextPeriod = CurrentYear
    }

// Sync action enum (Create, Update, Delete) as used by actions
    public enum SyncAction
    {
        None,
        Create,
        Update,
        Delete
    }

// Sync status of local record
    public enum SyncStatus
    {
        None,
        Success,
        Failed,
        // The sync and the converters name the same states otherwise; HasSynced, which the
        // converters check first, is a state of its own.
        NotSynced = None,
        IsSyncing = None,
        Synced = Success,
        Synchronized = Success,
        Received = Success,
        SyncFailed = Failed,
        HasFailed = Failed,
        HasSynced = 3
    }

// Global Audit flag
    public enum AuditType
    {
        Undefined,
        AuthFail,
        ApiFail,
        RealmFail,
        /// <summary>
        /// SyncError is fixed at 10, so entries added before it must not grow past 9.
        /// </summary>
        SyncError = 10,
        // The sync names the same kinds otherwise.
        SyncFailure = SyncError,
        SyncEntryFailed = SyncError,
        UploadFailure = ApiFail,
    }
}
