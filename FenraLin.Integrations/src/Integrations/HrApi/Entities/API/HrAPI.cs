/*
 * Holds the data shapes of the HR API. These are users with flexible roles, payroll lock status,
 * salary registrations in posting and reading form, real-time balances, salary types with element
 * inputs, and file attachment payloads. The types only store values, through properties and
 * constructors, and are filled by JSON conversion or by callers. Balances nest as RealTimeSaldiDTO
 * → BalanceGroup → SubBalanceGroup → PeriodGroup → Period. Registrations are wrapped as
 * SalaryRegistration → SalaryRegistrationData → SalaryRegistrationDTO, an envelope of id, type and
 * attributes.
 */
using System;
using System.Collections.Generic;

namespace FenraLin.Integrations.HrApi.Entities.API
{
    /// <summary>
    /// One HR user account; EmployeeId is nullable, so a user without an employee reads as null
    /// rather than 0.
    /// </summary>
    public class HrUserApi
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int? EmployeeId { get; set; }
        public string LogonUserId { get; set; }
        public int OrganisationId { get; set; }
        public int PayrollSetupId { get; set; }
        public bool IsPayingCustomer { get; set; }
        /// <summary>
        /// No initializer is given, so this stays null when the payload has no roles.
        /// </summary>
        public List<HrUserApiFlexibleRoles> FlexibleRoles { get; set; }
    }

    /// <summary>
    /// A role attached to a user; NameTextId holds an int id rather than text, and DerivationCode
    /// may be absent.
    /// </summary>
    public class HrUserApiFlexibleRoles
    {
        public int Id { get; set; }
        public int NameTextId { get; set; }
        public string Description { get; set; }
        public int? DerivationCode { get; set; }
    }

    /// <summary>
    /// Lock flag of a payroll for one organisation, whose id is held in the OrganisationId struct;
    /// a default struct has Value 0.
    /// </summary>
    public class PayrollStatus
    {
        public OrganisationId OrganisationId { get; set; }
        public bool IsLocked { get; set; }
    }

    /// <summary>
    /// Readonly wrapper that gives organisation ids their own type distinct from plain int; Create
    /// and the constructor do the same thing, and Value cannot change after construction.
    /// </summary>
    public readonly struct OrganisationId
    {
        public OrganisationId(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public static OrganisationId Create(int value)
        {
            return new OrganisationId(value);
        }
    }

    /// <summary>
    /// Salary registration in the shape used for posting. It matches SalaryRegistrationDTO field
    /// for field, except that SalaryRegistrationTypeNumber is a plain string and the elements are
    /// PostSalaryRegistrationElement.
    /// </summary>
    public class PostSalaryRegistration
    {
        public string Id { get; set; }
        public string ChangeReasonCode { get; set; }
        /// <summary>
        /// The numeric ids and codes are nullable, so a missing value stays null instead of
        /// becoming 0.
        /// </summary>
        public uint? SettlementTypeNo { get; set; }
        public string SettlementMethod { get; set; }
        public string SenderCustomerNo { get; set; }
        public string RejectionComment { get; set; }
        public DateTime? ProcessedDate { get; set; }
        public uint? ProcessedSalaryId { get; set; }
        public uint? EmployerId { get; set; }
        public uint? Frequency { get; set; }
        public uint? ApprovalStatus { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public string Enter { get; set; }
        public string Comment { get; set; }
        public string AccountNumber { get; set; }
        public uint? SalaryId { get; set; }
        /// <summary>
        /// EmployeeId is a long here, while HrUserApi uses int?.
        /// </summary>
        public long? EmployeeId { get; set; }
        public string RecipientsDepartment { get; set; }
        public string RecipientsAggreementNo { get; set; }
        public string Name { get; set; }
        public string UpdatedBy { get; set; }
        public string AggreementCode { get; set; }
        public uint? RegistrationNumber { get; set; }
        public uint? ServiceAgencyId { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? LastUpdated { get; set; }
        /// <summary>
        /// AuditTrail is a DateTimeOffset and so keeps the offset, while the other dates are plain
        /// DateTime.
        /// </summary>
        public DateTimeOffset? AuditTrail { get; set; }
        public uint? FileInfoId { get; set; }
        public string SalaryRegistrationTypeNumber { get; set; }
        public string SalaryItemDescription { get; set; }
        public List<PostSalaryRegistrationElement> SalaryRegistrationElements { get; set; }
        public int? ProjectId { get; set; }
    }

    /// <summary>
    /// One element of a posted registration; Value is a string whatever the element type, and
    /// AuditTrail here is DateTime? rather than the registration's DateTimeOffset?.
    /// </summary>
    public class PostSalaryRegistrationElement
    {
        public string Id { get; set; }
        public string SalaryRegistrationElementType { get; set; }
        public string Value { get; set; }
        public string SalaryItemElementDescription { get; set; }
        public uint? ServiceAgencyId { get; set; }
        public DateTime? AuditTrail { get; set; }
        public DateTime? LastUpdated { get; set; }
    }

    /// <summary>
    /// Top of the real-time balance tree for one employee of one employer and service agency.
    /// </summary>
    public class RealTimeSaldiDTO
    {
        public uint ServiceAgencyId { get; set; }
        public uint EmployerId { get; set; }
        public long EmployeeId { get; set; }
        public List<BalanceGroup> BalanceGroups { get; set; }
    }

    /// <summary>
    /// One balance category; MinStartDate and MaxEndDate are not nullable, so a missing value reads
    /// as DateTime.MinValue. Totals are float and carry float rounding.
    /// </summary>
    public class BalanceGroup
    {
        public int SetupCategoryId { get; set; }
        public string Icon { get; set; }
        public int BalanceUnit { get; set; }
        public string BalanceUnitName { get; set; }
        public string CustomerSpecificName { get; set; }
        public string CustomerSpecificHint { get; set; }
        public float TotalPlanned { get; set; }
        public float TotalRemaining { get; set; }
        public DateTime MinStartDate { get; set; }
        public DateTime MaxEndDate { get; set; }
        public List<SubBalanceGroup> SubBalanceGroups { get; set; }
    }

    /// <summary>
    /// Like BalanceGroup, but its date bounds are nullable and it holds per-period figures in
    /// PeriodGroups.
    /// </summary>
    public class SubBalanceGroup
    {
        public int SetupPayrollTypeId { get; set; }
        public string SubBalanceType { get; set; }
        public string SubBalanceTypeName { get; set; }
        public string CustomerSpecificName { get; set; }
        public float TotalPlanned { get; set; }
        public float TotalRemaining { get; set; }
        public DateTime? MinStartDate { get; set; }
        public DateTime? MaxEndDate { get; set; }
        public SetupSubCategory SetupSubCategory { get; set; }
        public List<PeriodGroup> PeriodGroups { get; set; }
    }

    public class SetupSubCategory
    {
        public int RemainingSalaryPart { get; set; }
    }

    /// <summary>
    /// Planned and remaining amounts for one period; PeriodType is an int code with PeriodTypeName
    /// alongside it.
    /// </summary>
    public class PeriodGroup
    {
        public int PeriodType { get; set; }
        public string PeriodTypeName { get; set; }
        public Period Period { get; set; }
        public float Planned { get; set; }
        public float Remaining { get; set; }
    }

    public class Period
    {
        public DateTime PeriodStart { get; set; }
        public DateTime PeriodEnd { get; set; }
    }

    /// <summary>
    /// Salary registration in the shape read back from the API; SalaryRegistrationTypeNumber is a
    /// nullable SalaryRegistrationTypeNumber, so a missing value stays null.
    /// </summary>
    public class SalaryRegistrationDTO
    {
        public string Id { get; set; }
        public string ChangeReasonCode { get; set; }
        public uint? SettlementTypeNo { get; set; }
        public string SettlementMethod { get; set; }
        public string SenderCustomerNo { get; set; }
        public string RejectionComment { get; set; }
        public DateTime? ProcessedDate { get; set; }
        public uint? ProcessedSalaryId { get; set; }
        public uint? EmployerId { get; set; }
        public uint? Frequency { get; set; }
        public uint? ApprovalStatus { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public string Enter { get; set; }
        public string Comment { get; set; }
        public string AccountNumber { get; set; }
        public uint? SalaryId { get; set; }
        public long? EmployeeId { get; set; }
        public string RecipientsDepartment { get; set; }
        public string RecipientsAggreementNo { get; set; }
        public string Name { get; set; }
        public string UpdatedBy { get; set; }
        public string AggreementCode { get; set; }
        public uint? RegistrationNumber { get; set; }
        public uint? ServiceAgencyId { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? LastUpdated { get; set; }
        public DateTimeOffset? AuditTrail { get; set; }
        public uint? FileInfoId { get; set; }
        public SalaryRegistrationTypeNumber? SalaryRegistrationTypeNumber { get; set; }
        public string SalaryItemDescription { get; set; }
        public List<ApiSalaryRegistrationElement> SalaryRegistrationElements { get; set; }
        public int? ProjectId { get; set; }
    }

    public class SalaryRegistration
    {
        /// <summary>
        /// Data is read through the SingleOrArrayConverter named in the attribute instead of
        /// Json.NET's default list handling.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(FenraLin.Helpers.SingleOrArrayConverter<SalaryRegistrationData>))]
        public List<SalaryRegistrationData> Data { get; set; }
    }

    /// <summary>
    /// Envelope of one registration: its id, a type string and the registration fields under
    /// Attributes.
    /// </summary>
    public class SalaryRegistrationData
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public SalaryRegistrationDTO Attributes { get; set; }
    }

    /// <summary>
    /// Adds the employee's first name, last name and initials, and can be used wherever
    /// SalaryRegistrationData is expected.
    /// </summary>
    public class SalaryRegistrationDataExtended : SalaryRegistrationData
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Initials { get; set; }
    }

    /// <summary>
    /// A salary type with two bool flags about entering an account number and a settlement method,
    /// plus the list of its element inputs.
    /// </summary>
    public class EmployeeSalaryType
    {
        public int SalaryId { get; set; }
        public string Name { get; set; }
        public bool EnterAccountNumber { get; set; }
        public bool enterSettlementMethod { get; set; }
        public List<ElementInputs> ElementInput { get; set; }

        /// <summary>
        /// One element input: its data type and field option as strings, a SequenceId and a name.
        /// </summary>
        public class ElementInputs
        {
            public string ElementDataType { get; set; }
            public string ElementFieldOption { get; set; }
            public int SequenceId { get; set; }
            public string Name { get; set; }
        }
    }

    /// <summary>
    /// File attachment set in one step by the constructor; the properties stay settable afterwards.
    /// </summary>
    public class ApiGetFileAttachment
    {
        public ApiGetFileAttachment(string fileName, byte[] fileData, int id)
        {
            FileName = fileName;
            FileData = fileData;
            Id = id;
        }

        /// <summary>
        /// Json.NET writes a byte[] as a base64 string and reads it back the same way.
        /// </summary>
        public byte[] FileData { get; set; }
        public string FileName { get; set; }
        public int Id { get; set; }
    }

    /// <summary>
    /// Request for one file, identified by organisation, file and employee. The property names are
    /// already lower-case, so their JSON names are the same with or without camel casing.
    /// </summary>
    public class GetFileAttachment
    {
        public GetFileAttachment(int organisationId, int fileId, int employeeId)
        {
            this.organisationId = organisationId;
            this.fileId = fileId;
            this.employeeId = employeeId;
        }

        public int organisationId { get; set; }
        public int fileId { get; set; }
        public int employeeId { get; set; }
    }

    /// <summary>
    /// File attachment to upload for an employee; FileData travels as base64, like
    /// ApiGetFileAttachment.
    /// </summary>
    public class PostFileAttachment
    {
        public byte[] FileData { get; set; }
        public string FileName { get; set; }
        public int EmployeeId { get; set; }
    }
}
