/*
 * Carries one absence group as returned by the absence API and sent back inside
 * AbsenceActionRequest: its type, dates, duration, status and the registrations that make it up.
 */
using System;
using System.Collections.Generic;

namespace FenraLin.Integrations.API.AbsenceApi.Entities.DTO
{
    public class AbsenceGroupDto
    {
        public string GroupId { get; set; }
        public AbsenceTypeDto Type { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Nullable, unlike each registration's EndDate, so a group can carry no end date.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public decimal Duration { get; set; }
        public string ProjectId { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public string RejectionComment { get; set; }
        public int? CalendarCode { get; set; }
        public decimal? Rate { get; set; }
        public string ICalEventId { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so registrations can be added or iterated on a
        /// freshly built group.
        /// </summary>
        public List<AbsenceRegistrationDto> Registrations { get; set; } = new List<AbsenceRegistrationDto>();
        public DateTime? UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
    }

    public class AbsenceRegistrationDto
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Duration { get; set; }
    }
}
