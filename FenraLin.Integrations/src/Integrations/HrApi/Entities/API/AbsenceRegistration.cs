/*
 * Data shapes of the HR API's absence registration answers. A data record carries an id, a type
 * and the attributes; the attributes hold the group's dates, comments, project and its list of
 * per-period elements. The extended record adds the employee's first name, last name and initials
 * for the leader's approval list. Most dates, times, amounts and statuses are nullable, so a field
 * an answer leaves out stays null rather than taking a default value.
 */
using System;
using System.Collections.Generic;

namespace FenraLin.Integrations.HrApi.Entities.API
{
    /// <summary>
    /// An absence registration group of an employee, as the HR API lists them for a leader.
    /// </summary>
    public class AbsenceRegistrationData
    {
        public string Id { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// The group's own fields sit here, while the record's id and type sit beside them on the
        /// outer object.
        /// </summary>
        public AbsenceRegistrationDTO Attributes { get; set; }
    }

    public class AbsenceRegistrationDataExtended : AbsenceRegistrationData
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Initials { get; set; }
    }

    public class AbsenceRegistrationDTO
    {
        public string GroupId { get; set; }
        public int? ServiceAgencyId { get; set; }
        public DateTimeOffset? StartDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }
        public string ICalEventId { get; set; }
        public string Comment { get; set; }
        public string RejectionComment { get; set; }
        /// <summary>
        /// Kept as a string here, while the stored Project keeps an integer ProjectId.
        /// </summary>
        public string ProjectId { get; set; }
        public int? CalendarCode { get; set; }
        public DateTimeOffset? UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTimeOffset? LastUpdated { get; set; }
        /// <summary>
        /// The group's total as a nullable double; the employee absence view turns null into 0.
        /// </summary>
        public double? Amount { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance built in code already has a list to add to.
        /// </summary>
        public List<ApiAbsenceRegistrationElement> AbsenceRegistrationElements { get; set; } = new List<ApiAbsenceRegistrationElement>();
    }

    public class ApiAbsenceRegistrationElement
    {
        public string Id { get; set; }
        public string GroupId { get; set; }
        public long EmployeeId { get; set; }
        public long EmployerId { get; set; }
        public long ServiceAgencyId { get; set; }
        public int AbsenceTypeCode { get; set; }
        public double? Duration { get; set; }
        public double? Amount { get; set; }
        public DateTimeOffset? StartDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        /// <summary>
        /// A raw integer, not an enum; this type does no conversion to the app's approval status.
        /// </summary>
        public int? ApprovalStatus { get; set; }
        public DateTimeOffset? MarkForDeletion { get; set; }
        public DateTimeOffset? ProcessedDate { get; set; }
        public int ProcessedBatchNo { get; set; }
        public string Name { get; set; }
        public DateTimeOffset? UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTimeOffset? LastUpdated { get; set; }
        public DateTimeOffset? AuditTrail { get; set; }
    }
}
