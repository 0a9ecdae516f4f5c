/*
 * Data shape for a project: identifiers, an optional date range, and lists of absence type and
 * variable codes.
 */
using System;
using System.Collections.Generic;

namespace FenraLin.Integrations.API.AbsenceApi.Entities.DTO
{
    public class ProjectDto
    {
        public int ProjectId { get; set; }
        public string ProjectNumber { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of a default value.
        /// </summary>
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Either list may be null if never set; each item carries only a code.
        /// </summary>
        public List<AbsenceType> AbsenceTypes { get; set; }
        public List<Variable> Variables { get; set; }

        public class AbsenceType
        {
            public string Code { get; set; }
        }

        public class Variable
        {
            public string Code { get; set; }
        }
    }
}
