/*
 * Turns local vacation, sick-leave and company-absence records into absence API request objects.
 * For each entry type, the request-level CopyFrom builds one group DTO and one registration DTO
 * from the same entry, puts the registration inside the group, then sets the HR employee id and
 * the balances map. The group and registration copies share GetDate, which reduces each date to a
 * local calendar day and adds the time of day only for time-based types. The group copy also uses
 * GetDuration to round the length.
 */
using System;
using System.Collections.Generic;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;

namespace FenraLin.Services.Dispatcher
{
    public static class AbsenceExtensions
    {
        /// <summary>
        /// Fills the request in place and returns it, so calls can chain; any Absence already on it
        /// is replaced. The three overloads differ only in the entry type they accept. Add relies
        /// on a new AbsenceGroupDto having a non-null Registrations collection.
        /// </summary>
        public static AbsenceActionRequest CopyFrom(this AbsenceActionRequest postAbsence, int hrEmployeeId,
            VacationEntry entry, Dictionary<int, decimal> balances)
        {
            var registration = new AbsenceRegistrationDto().CopyFrom(entry);

            postAbsence.Absence = new AbsenceGroupDto().CopyFrom(entry);
            postAbsence.Absence.Registrations.Add(registration);
            postAbsence.EmployeeId = hrEmployeeId;
            // The caller's dictionary is stored by reference, so later changes to it show in the
            // request.
            postAbsence.Balances = balances;
            // A null Project gives a null ProjectId rather than an exception.
            postAbsence.Absence.ProjectId = entry.Project?.ProjectNumber;

            return postAbsence;
        }

        public static AbsenceActionRequest CopyFrom(this AbsenceActionRequest postAbsence, int hrEmployeeId,
            SickLeaveEntry entry, Dictionary<int, decimal> balances)
        {
            var registration = new AbsenceRegistrationDto().CopyFrom(entry);

            postAbsence.Absence = new AbsenceGroupDto().CopyFrom(entry);
            postAbsence.Absence.Registrations.Add(registration);
            postAbsence.EmployeeId = hrEmployeeId;
            postAbsence.Balances = balances;
            postAbsence.Absence.ProjectId = entry.Project?.ProjectNumber;

            return postAbsence;
        }

        public static AbsenceActionRequest CopyFrom(this AbsenceActionRequest postAbsence, int hrEmployeeId,
            CompanyAbsenceEntry entry, Dictionary<int, decimal> balances)
        {
            var registration = new AbsenceRegistrationDto().CopyFrom(entry);

            postAbsence.Absence = new AbsenceGroupDto().CopyFrom(entry);
            postAbsence.Absence.Registrations.Add(registration);
            postAbsence.EmployeeId = hrEmployeeId;
            postAbsence.Balances = balances;
            postAbsence.Absence.ProjectId = entry.Project?.ProjectNumber;

            return postAbsence;
        }

        /// <summary>
        /// AbsenceType must be non-null because its Name is read directly. Updated.DateTime keeps
        /// the stored clock time without the local-time conversion applied to the start and end
        /// dates.
        /// </summary>
        public static AbsenceGroupDto CopyFrom(this AbsenceGroupDto absence, VacationEntry entry)
        {
            absence.Name = entry.AbsenceType.Name;
            absence.Comment = entry.Remark;
            absence.StartDate = GetDate(entry.FromDate, entry.FromTime, entry.ResourceType);
            absence.EndDate = GetDate(entry.ToDate, entry.ToTime, entry.ResourceType);
            absence.UpdatedDate = entry.Updated.DateTime;
            // Rounded to two decimals, so a TimeValue of 7.499 becomes 7.50 here.
            absence.Duration = GetDuration(entry.TimeValue);
            absence.GroupId = entry.GroupId;
            absence.Type = new AbsenceTypeDto().CopyFrom(entry.AbsenceType);
            absence.ProjectId = entry.Project?.ProjectNumber;

            return absence;
        }

        public static AbsenceGroupDto CopyFrom(this AbsenceGroupDto absence, CompanyAbsenceEntry entry)
        {
            absence.Name = entry.AbsenceType.Name;
            absence.Comment = entry.Remark;
            absence.StartDate = GetDate(entry.FromDate, entry.FromTime, entry.ResourceType);
            absence.EndDate = GetDate(entry.ToDate, entry.ToTime, entry.ResourceType);
            absence.UpdatedDate = entry.Updated.DateTime;
            absence.Duration = GetDuration(entry.TimeValue);
            absence.GroupId = entry.GroupId;
            absence.Type = new AbsenceTypeDto().CopyFrom(entry.AbsenceType);
            absence.ProjectId = entry.Project?.ProjectNumber;

            return absence;
        }

        public static AbsenceGroupDto CopyFrom(this AbsenceGroupDto absence, SickLeaveEntry entry)
        {
            absence.Name = entry.AbsenceType.Name;
            absence.Comment = entry.Remark;
            absence.StartDate = GetDate(entry.FromDate, entry.FromTime, entry.ResourceType);
            absence.EndDate = GetDate(entry.ToDate, entry.ToTime, entry.ResourceType);
            absence.UpdatedDate = entry.Updated.DateTime;
            absence.Duration = GetDuration(entry.TimeValue);
            absence.GroupId = entry.GroupId;
            absence.Type = new AbsenceTypeDto().CopyFrom(entry.AbsenceType);
            absence.ProjectId = entry.Project?.ProjectNumber;

            return absence;
        }

        /// <summary>
        /// Units is "0" only for time-based types and null for every other resource type. Code is
        /// the numeric or enum absence code rendered as text.
        /// </summary>
        public static AbsenceTypeDto CopyFrom(this AbsenceTypeDto absenceTypeDto, AbsenceType entry)
        {
            absenceTypeDto.Code = entry.AbsenceCode.ToString();
            absenceTypeDto.Name = entry.Name;
            absenceTypeDto.Units = entry.ResourceType == ResourceType.Time ? "0" : null;

            return absenceTypeDto;
        }

        /// <summary>
        /// Duration is cast without rounding, so 7.499 stays about 7.499 on the registration while
        /// the group carries 7.50.
        /// </summary>
        public static AbsenceRegistrationDto CopyFrom(this AbsenceRegistrationDto dto, VacationEntry entry)
        {
            dto.Duration = (decimal) entry.TimeValue;
            dto.StartDate = GetDate(entry.FromDate, entry.FromTime, entry.ResourceType);
            dto.EndDate = GetDate(entry.ToDate, entry.ToTime, entry.ResourceType);
            
            return dto;
        }

        public static AbsenceRegistrationDto CopyFrom(this AbsenceRegistrationDto dto, SickLeaveEntry entry)
        {
            dto.Duration = (decimal) entry.TimeValue;
            dto.StartDate = GetDate(entry.FromDate, entry.FromTime, entry.ResourceType);
            dto.EndDate = GetDate(entry.ToDate, entry.ToTime, entry.ResourceType);
            
            return dto;
        }

        public static AbsenceRegistrationDto CopyFrom(this AbsenceRegistrationDto dto, CompanyAbsenceEntry entry)
        {
            dto.Duration = (decimal) entry.TimeValue;
            dto.StartDate = GetDate(entry.FromDate, entry.FromTime, entry.ResourceType);
            dto.EndDate = GetDate(entry.ToDate, entry.ToTime, entry.ResourceType);

            return dto;
        }

        /// <summary>
        /// Casts to decimal, then rounds half to even at two places.
        /// </summary>
        private static decimal GetDuration(float timeValue)
        {
            return Math.Round((decimal) timeValue, 2);
        }

        /// <summary>
        /// The offset is first converted to this machine's time zone and truncated to midnight. For
        /// example, 22:00 UTC seen from UTC+2 becomes the next day at 00:00. For Time types the
        /// timeSpan is then added, so 08:30 gives 08:30 that day; other types keep midnight. The
        /// returned DateTime has Unspecified kind.
        /// </summary>
        private static DateTime GetDate(DateTimeOffset date, TimeSpan timeSpan, ResourceType resourceType)
        {
            date = date.ToLocalTime().Date;

            return resourceType == ResourceType.Time ? date.Add(timeSpan).DateTime : date.DateTime;
        }
    }
}
