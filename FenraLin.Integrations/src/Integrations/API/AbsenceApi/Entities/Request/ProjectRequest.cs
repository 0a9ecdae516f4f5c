/*
 * Body of the project request; GetProjects sends both optional dates as null.
 */
using System;

namespace FenraLin.Integrations.API.AbsenceApi.Entities.Request
{
    public class ProjectRequest
    {
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
