using System;
using System.Collections.Generic;
using Realms;

namespace FenraLin.Database.Models
{
    /// <summary>
    /// A project entries can be registered on, within its dates, for the absence codes and salary
    /// codes it lists. ProjectId is the server's id; Id is the local key.
    /// </summary>
    public class Project : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }

        public int ProjectId { get; set; }

        public string ProjectNumber { get; set; }

        public string Name { get; set; }

        public DateTimeOffset? StartDate { get; set; }

        public DateTimeOffset? EndDate { get; set; }

        public IList<ProjectAbsence> AbsenceCodes { get; }

        public IList<ProjectSalary> SalaryCodes { get; }

        public Project()
        {
            Id = Guid.NewGuid().ToString();
        }
    }

    public class ProjectAbsence : RealmObject
    {
        public string Code { get; set; }
    }

    public class ProjectSalary : RealmObject
    {
        public string Code { get; set; }
    }
}
