/*
 * Builds the read-only views of stored registrations that the lists show. Each static Create
 * copies one stored entry's fields into a new object, stamps it with a display type and the change
 * action it is given, and then calls SetProject to copy the project's id, name and number. Setters
 * are protected or private, so only these factories and subclasses fill the values; IsLast is the
 * one property set from outside. The employee variants also copy the employee's names and the
 * stored entry's elements, and read start, end and update dates that may be null on the stored
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenraLin.Database.Models.Absence;
using FenraLin.Database.Models.Enums;

namespace FenraLin.Database.Models
{
    /// <summary>
    /// A registration as the lists and detail pages show it, copied from a stored entry when the
    /// registrations stream reads it. ChangeAction tells a change subscriber what happened to it.
    /// A missing project gives ProjectId -1, the value the actions take as "no project".
    /// </summary>
    public class DisplayEntry
    {
        public string Id { get; protected set; }
        public string GroupId { get; protected set; }
        public DisplayType Type { get; protected set; }
        public DisplayAction ChangeAction { get; protected set; }
        public DateTimeOffset FromDate { get; protected set; }
        public DateTimeOffset ToDate { get; protected set; }
        public TimeSpan FromTime { get; protected set; }
        public TimeSpan ToTime { get; protected set; }
        /// <summary>
        /// A float taken from TimeValue for the three absence kinds, from Value for salaries, and
        /// from the nullable Amount for an employee absence, where null becomes 0. The employee
        /// salary factory does not set it, so it stays 0 there.
        /// </summary>
        public float Amount { get; protected set; }
        public ResourceType ResourceType { get; protected set; }
        /// <summary>
        /// Holds an absence code, a salary id or a salary type code, depending on the factory. It
        /// is 0 when the absence type or salary type object is missing, except for a plain salary
        /// entry, which copies SalaryId as it is.
        /// </summary>
        public int TypeCode { get; protected set; }
        public string TypeName { get; protected set; }
        /// <summary>
        /// Only the two salary factories set a name; absence views leave it null.
        /// </summary>
        public string Name { get; protected set; }
        public string Remark { get; protected set; }
        public int ProjectId { get; protected set; } = -1;
        public string ProjectName { get; protected set; }
        public string ProjectCode { get; protected set; }
        /// <summary>
        /// Only the salary and employee salary factories fill this; absence views leave it null.
        /// </summary>
        public int? FileAttachmentId { get; protected set; }
        public ApprovalStatus ApprovalStatus { get; protected set; }
        public SyncAction SyncAction { get; protected set; }
        public SyncStatus SyncStatus { get; protected set; }
        public string SyncFailureMessage { get; protected set; }
        public DateTimeOffset Updated { get; protected set; }

        /// <summary>
        /// Set by a list on its last row.
        /// </summary>
        public bool IsLast { get; set; }

        /// <summary>
        /// Copies the project's server id, name and number. A null project returns early, so the
        /// view keeps ProjectId -1 and null name and code.
        /// </summary>
        protected void SetProject(Project project)
        {
            if (project == null)
                return;
            ProjectId = project.ProjectId;
            ProjectName = project.Name;
            ProjectCode = project.ProjectNumber;
        }

        public static DisplayEntry Create(SickLeaveEntry entry, DisplayAction action)
        {
            // Sickness, vacation and company absence views are filled the same way and differ only
            // in DisplayType. A missing absence type gives TypeCode 0 and a null TypeName instead
            // of throwing.
            var display = new DisplayEntry
            {
                Type = DisplayType.Sickness, ChangeAction = action, Id = entry.Id, GroupId = entry.GroupId,
                FromDate = entry.FromDate, ToDate = entry.ToDate, FromTime = entry.FromTime, ToTime = entry.ToTime,
                Amount = entry.TimeValue, ResourceType = entry.ResourceType,
                TypeCode = entry.AbsenceType?.AbsenceCode ?? 0, TypeName = entry.AbsenceType?.Name, Remark = entry.Remark,
                ApprovalStatus = entry.ApprovalStatus, SyncAction = entry.SyncAction, SyncStatus = entry.SyncStatus,
                SyncFailureMessage = entry.SyncFailureMessage, Updated = entry.Updated
            };
            display.SetProject(entry.Project);
            return display;
        }

        public static DisplayEntry Create(VacationEntry entry, DisplayAction action)
        {
            var display = new DisplayEntry
            {
                Type = DisplayType.Vacation, ChangeAction = action, Id = entry.Id, GroupId = entry.GroupId,
                FromDate = entry.FromDate, ToDate = entry.ToDate, FromTime = entry.FromTime, ToTime = entry.ToTime,
                Amount = entry.TimeValue, ResourceType = entry.ResourceType,
                TypeCode = entry.AbsenceType?.AbsenceCode ?? 0, TypeName = entry.AbsenceType?.Name, Remark = entry.Remark,
                ApprovalStatus = entry.ApprovalStatus, SyncAction = entry.SyncAction, SyncStatus = entry.SyncStatus,
                SyncFailureMessage = entry.SyncFailureMessage, Updated = entry.Updated
            };
            display.SetProject(entry.Project);
            return display;
        }

        public static DisplayEntry Create(CompanyAbsenceEntry entry, DisplayAction action)
        {
            var display = new DisplayEntry
            {
                Type = DisplayType.CompanyAbsence, ChangeAction = action, Id = entry.Id, GroupId = entry.GroupId,
                FromDate = entry.FromDate, ToDate = entry.ToDate, FromTime = entry.FromTime, ToTime = entry.ToTime,
                Amount = entry.TimeValue, ResourceType = entry.ResourceType,
                TypeCode = entry.AbsenceType?.AbsenceCode ?? 0, TypeName = entry.AbsenceType?.Name, Remark = entry.Remark,
                ApprovalStatus = entry.ApprovalStatus, SyncAction = entry.SyncAction, SyncStatus = entry.SyncStatus,
                SyncFailureMessage = entry.SyncFailureMessage, Updated = entry.Updated
            };
            display.SetProject(entry.Project);
            return display;
        }

        /// <summary>
        /// The type code is the entry's SalaryId, from which a save resolves the salary type, and
        /// the attachment is the server's file (FileInfo).
        /// </summary>
        public static DisplayEntry Create(SalaryEntry entry, DisplayAction action)
        {
            // ResourceType comes from the salary type, not from the entry, and is Undefined when
            // the salary type is missing.
            var display = new DisplayEntry
            {
                Type = DisplayType.Salary, ChangeAction = action, Id = entry.Id, GroupId = entry.GroupId,
                FromDate = entry.FromDate, ToDate = entry.ToDate, FromTime = entry.FromTime, ToTime = entry.ToTime,
                Amount = entry.Value, ResourceType = entry.SalaryType?.ResourceType ?? ResourceType.Undefined,
                TypeCode = entry.SalaryId, TypeName = entry.SalaryType?.Name, Name = entry.Name, Remark = entry.Remark,
                FileAttachmentId = entry.FileInfo,
                ApprovalStatus = entry.ApprovalStatus, SyncAction = entry.SyncAction, SyncStatus = entry.SyncStatus,
                SyncFailureMessage = entry.SyncFailureMessage, Updated = entry.Updated
            };
            display.SetProject(entry.Project);
            return display;
        }
    }

    /// <summary>
    /// A registration of another employee, shown to a leader for approval.
    /// </summary>
    public class DisplayEntryWithEmployeeName : DisplayEntry
    {
        /// <summary>
        /// Copied from the stored entry only by the two employee factories.
        /// </summary>
        public string FirstName { get; protected set; }
        public string LastName { get; protected set; }
        public string Initials { get; protected set; }
    }

    /// <summary>
    /// Elements are the stored entry's own element objects.
    /// </summary>
    public class EmployeeSalaryDisplayEntry : DisplayEntryWithEmployeeName
    {
        /// <summary>
        /// ToList builds a new list, so adding to or removing from it leaves the stored entry's
        /// collection unchanged.
        /// </summary>
        public IList<SalaryRegistrationElement> Elements { get; private set; }

        public static EmployeeSalaryDisplayEntry Create(EmployeeSalaryEntry entry, DisplayAction action)
        {
            // StartDate, EndDate and UpdatedDate may be null on the stored entry and then become
            // the zero DateTimeOffset value. FromTime, ToTime and Amount are not set here and stay
            // zero.
            var display = new EmployeeSalaryDisplayEntry
            {
                Type = DisplayType.EmployeeSalary, ChangeAction = action, Id = entry.Id, GroupId = entry.GroupId,
                FirstName = entry.FirstName, LastName = entry.LastName, Initials = entry.Initials,
                FromDate = entry.StartDate ?? default, ToDate = entry.EndDate ?? default,
                ResourceType = entry.SalaryType?.ResourceType ?? ResourceType.Undefined,
                TypeCode = entry.SalaryType?.Code ?? 0, TypeName = entry.SalaryType?.Name, Name = entry.Name, Remark = entry.Comment,
                FileAttachmentId = entry.FileInfoId, Elements = entry.Elements.ToList(),
                ApprovalStatus = entry.ApprovalStatus, SyncAction = entry.SyncAction, SyncStatus = entry.SyncStatus,
                SyncFailureMessage = entry.SyncFailureMessage, Updated = entry.UpdatedDate ?? default
            };
            display.SetProject(entry.Project);
            return display;
        }
    }

    /// <summary>
    /// The status and the times are those of the first element, as the registrations stream
    /// filters by the first element's status. Elements are the stored entry's own element objects.
    /// </summary>
    public class EmployeeAbsenceDisplayEntry : DisplayEntryWithEmployeeName
    {
        /// <summary>
        /// The lower-case property holds the stored entry's Group object as it is.
        /// </summary>
        public AbsenceGroup group { get; private set; }
        public EmployeeAbsenceType AbsenceType { get; private set; }
        public IList<AbsenceRegistrationElement> Elements { get; private set; }

        public static EmployeeAbsenceDisplayEntry Create(EmployeeAbsenceEntry entry, DisplayAction action)
        {
            // With no elements, first is null, so FromTime and ToTime become zero and
            // ApprovalStatus becomes Undefined. For example, elements timed 08:00–12:00 and then
            // 13:00–16:00 give 08:00 and 12:00.
            var first = entry.Elements.FirstOrDefault();
            // The stored Amount is a nullable double: 7.5 becomes 7.5f and null becomes 0. The
            // absence type object itself is kept as well as its code and name.
            var display = new EmployeeAbsenceDisplayEntry
            {
                Type = DisplayType.EmployeeAbsence, ChangeAction = action, Id = entry.Id, GroupId = entry.GroupId,
                FirstName = entry.FirstName, LastName = entry.LastName, Initials = entry.Initials,
                FromDate = entry.StartDate ?? default, ToDate = entry.EndDate ?? default,
                FromTime = first?.FromTime ?? TimeSpan.Zero, ToTime = first?.ToTime ?? TimeSpan.Zero,
                Amount = (float)(entry.Amount ?? 0), ResourceType = entry.AbsenceType?.ResourceType ?? ResourceType.Undefined,
                TypeCode = entry.AbsenceType?.Code ?? 0, TypeName = entry.AbsenceType?.Name, Remark = entry.Comment,
                group = entry.Group, AbsenceType = entry.AbsenceType, Elements = entry.Elements.ToList(),
                ApprovalStatus = first?.ApprovalStatus ?? ApprovalStatus.Undefined, SyncAction = entry.SyncAction,
                SyncStatus = entry.SyncStatus, SyncFailureMessage = entry.SyncFailureMessage, Updated = entry.UpdatedDate ?? default
            };
            display.SetProject(entry.Project);
            return display;
        }
    }
}
