// Stand-in for the company's HR and absence back end: one in-memory store of the registrations,
// files and survey answers posted while the servers run, with the views the two APIs answer.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace FenraLin.Servers
{
    public class AbsenceGroup
    {
        public string GroupId { get; set; }
        public int EmployeeId { get; set; }
        public int OrganisationId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public decimal Duration { get; set; }
        public int? ProjectId { get; set; }
        public string Comment { get; set; }
        public string RejectionComment { get; set; }
        public int? CalendarCode { get; set; }
        public decimal? Rate { get; set; }
        public string ICalEventId { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public List<AbsenceElement> Elements { get; set; } = new List<AbsenceElement>();
    }

    public class AbsenceElement
    {
        public string Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Duration { get; set; }
        public int ApprovalStatus { get; set; }
        public DateTime AuditTrail { get; set; }
    }

    public class SalaryRegistration
    {
        public string Id { get; set; }
        public int EmployeeId { get; set; }
        public int OrganisationId { get; set; }
        public int SalaryId { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? FileInfoId { get; set; }
        public int? ProjectId { get; set; }
        public int ApprovalStatus { get; set; }
        public string RejectionComment { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public string SalaryItemDescription { get; set; }
        public List<(string Id, string Type, string Value, string Description)> Elements { get; set; }
    }

    public class StoredFile
    {
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        public int OrganisationId { get; set; }
        public string FileName { get; set; }
        public byte[] FileData { get; set; }
    }

    public class State
    {
        // The HR API's own approval numbers.
        public const int Pending = 0, Approved = 1, Rejected = 2;

        public Seed Seed { get; }
        public SsoState Sso { get; } = new SsoState();
        public SurveyState Survey { get; } = new SurveyState();
        public List<AbsenceGroup> Absences { get; } = new List<AbsenceGroup>();
        public List<SalaryRegistration> Salaries { get; } = new List<SalaryRegistration>();
        public Dictionary<int, StoredFile> Files { get; } = new Dictionary<int, StoredFile>();
        private int _nextFileId = 100;

        public State(Seed seed)
        {
            Seed = seed;
        }

        public int NextFileId() => _nextFileId++;

        /// <summary>The user whose valid bearer token the request carries, or null.</summary>
        public SeedUser Caller(HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            var ssoId = header.StartsWith("Bearer ") ? Sso.Validate(header.Substring(7)) : null;
            return Seed.Users.FirstOrDefault(u => ssoId != null && u.SsoId == ssoId);
        }

        public static SeedUser User(HttpContext context) => (SeedUser)context.Items["user"];

        /// <summary>A 403 answer unless the path names the caller's own organisation and employee.</summary>
        public static IResult NotOwn(SeedUser user, int organisationId, int employeeId) =>
            user.OrganisationId == organisationId && user.EmployeeId == employeeId ? null
            : Results.Json(new { message = "Not your organisation or employee" }, statusCode: 403);

        public static IResult Problem(int status, string message) => Results.Json(new { message }, statusCode: status);

        public SeedUser Employee(int employeeId) => Seed.Users.First(u => u.EmployeeId == employeeId);

        public SeedAbsenceType AbsenceType(string code) => Seed.AbsenceTypes.FirstOrDefault(t => t.Code == code);

        /// <summary>Whether a leader decides on this employee's registrations: same organisation, not the leader.</summary>
        public bool Approves(SeedUser leader, int employeeId, int organisationId) =>
            leader.IsLeader && organisationId == leader.OrganisationId && employeeId != leader.EmployeeId;

        public static string Status(AbsenceGroup group) =>
            group.Elements.Any(e => e.ApprovalStatus == Rejected) ? "Rejected"
            : group.Elements.Count > 0 && group.Elements.All(e => e.ApprovalStatus == Approved) ? "Approved"
            : "Pending";

        /// <summary>The absence API's view of a group (AbsenceGroupDto).</summary>
        public object AbsenceView(AbsenceGroup g) => new
        {
            groupId = g.GroupId,
            type = AbsenceType(g.Code),
            name = g.Name,
            startDate = g.StartDate,
            endDate = g.EndDate,
            duration = g.Duration,
            projectId = Seed.Projects.FirstOrDefault(p => p.ProjectId == g.ProjectId)?.ProjectNumber,
            comment = g.Comment,
            status = Status(g),
            rejectionComment = g.RejectionComment,
            calendarCode = g.CalendarCode,
            rate = g.Rate,
            iCalEventId = g.ICalEventId,
            registrations = g.Elements.Select(e => new { startDate = e.StartDate, endDate = e.EndDate, duration = e.Duration }).ToList(),
            updatedDate = g.UpdatedDate,
            updatedBy = g.UpdatedBy
        };

        /// <summary>The HR API's view of a group (AbsenceRegistrationDTO).</summary>
        public object HrAbsenceView(AbsenceGroup g) => new
        {
            groupId = g.GroupId,
            startDate = g.StartDate,
            endDate = g.EndDate,
            iCalEventId = g.ICalEventId,
            comment = g.Comment,
            rejectionComment = g.RejectionComment,
            projectId = g.ProjectId?.ToString(),
            calendarCode = g.CalendarCode,
            updatedDate = g.UpdatedDate,
            updatedBy = g.UpdatedBy,
            lastUpdated = g.UpdatedDate,
            absenceRegistrationElements = g.Elements.Select(e => new
            {
                id = e.Id,
                groupId = g.GroupId,
                employeeId = g.EmployeeId,
                employerId = g.OrganisationId,
                serviceAgencyId = 0,
                absenceTypeCode = int.Parse(g.Code),
                duration = e.Duration,
                startDate = e.StartDate,
                endDate = e.EndDate,
                approvalStatus = e.ApprovalStatus,
                processedBatchNo = 0,
                name = g.Name,
                updatedDate = g.UpdatedDate,
                updatedBy = g.UpdatedBy,
                lastUpdated = g.UpdatedDate,
                auditTrail = e.AuditTrail
            }).ToList()
        };

        /// <summary>One item of the HR API's salary lists ({id, type, attributes}).</summary>
        public object SalaryView(SalaryRegistration r) => new { id = r.Id, type = "salaryRegistration", attributes = SalaryAttributes(r) };

        /// <summary>The HR API's view of a salary registration (SalaryRegistrationDTO).</summary>
        public object SalaryAttributes(SalaryRegistration r) => new
        {
            id = r.Id,
            rejectionComment = r.RejectionComment,
            employerId = r.OrganisationId,
            approvalStatus = r.ApprovalStatus,
            updatedDate = r.UpdatedDate,
            comment = r.Comment,
            salaryId = r.SalaryId,
            employeeId = r.EmployeeId,
            name = r.Name,
            updatedBy = r.UpdatedBy,
            startDate = r.StartDate,
            endDate = r.EndDate,
            lastUpdated = r.UpdatedDate,
            auditTrail = r.UpdatedDate,
            fileInfoId = r.FileInfoId,
            salaryRegistrationTypeNumber = "Variable",
            salaryItemDescription = r.SalaryItemDescription,
            salaryRegistrationElements = r.Elements.Select(e => new
            {
                id = e.Id,
                salaryRegistrationElementType = e.Type,
                value = e.Value,
                salaryItemElementDescription = e.Description,
                serviceAgencyId = 0
            }).ToList(),
            projectId = r.ProjectId
        };

        /// <summary>
        /// What is left this year of an entitlement after the employee's absences under its codes
        /// (not rejected), leaving out the group being replaced.
        /// </summary>
        public decimal Remaining(int employeeId, SeedEntitlement entitlement, string replacedGroupId) =>
            entitlement.Amount - Absences.Where(g => g.EmployeeId == employeeId && g.GroupId != replacedGroupId && Status(g) != "Rejected"
                && g.StartDate.Year == DateTime.Today.Year && entitlement.Codes.Contains(g.Code)).Sum(g => g.Duration);

        /// <summary>
        /// The real-time balances: each seed entitlement for this year less the absences registered
        /// (and not rejected) this year under its codes; planned is the part that lies ahead. An
        /// entitlement with a salary part is earned month by month, so its current-year part is
        /// what the months passed have earned less what is taken, and goes below zero when more
        /// is taken than earned so far.
        /// </summary>
        public object Balances(SeedUser user)
        {
            var start = new DateTime(DateTime.Today.Year, 1, 1);
            var end = start.AddYears(1).AddTicks(-1);
            var registered = Absences.Where(g => g.EmployeeId == user.EmployeeId && Status(g) != "Rejected"
                && g.StartDate >= start && g.StartDate <= end).ToList();
            var groups = Seed.Entitlements.Select(entitlement =>
            {
                var used = registered.Where(g => entitlement.Codes.Contains(g.Code)).ToList();
                var planned = (float)used.Where(g => g.StartDate > DateTime.Now).Sum(g => g.Duration);
                var remaining = (float)(entitlement.Amount - used.Sum(g => g.Duration));
                var currentYear = entitlement.SalaryPart == 0 ? remaining
                    : (float)(entitlement.Amount * (DateTime.Today.Month - 1) / 12 - used.Sum(g => g.Duration));
                return new
                {
                    setupCategoryId = entitlement.SetupCategoryId,
                    icon = entitlement.Icon,
                    balanceUnit = entitlement.BalanceUnit,
                    balanceUnitName = entitlement.BalanceUnit == 0 ? "Dage" : "Timer",
                    customerSpecificName = entitlement.Name,
                    customerSpecificHint = entitlement.Hint,
                    totalPlanned = planned,
                    totalRemaining = remaining,
                    minStartDate = start,
                    maxEndDate = end,
                    subBalanceGroups = new[]
                    {
                        new
                        {
                            setupPayrollTypeId = entitlement.SetupCategoryId,
                            subBalanceType = "CurrentYear",
                            subBalanceTypeName = "Indeværende år",
                            customerSpecificName = entitlement.Name,
                            totalPlanned = planned,
                            totalRemaining = currentYear,
                            minStartDate = start,
                            maxEndDate = end,
                            setupSubCategory = new { remainingSalaryPart = entitlement.SalaryPart },
                            periodGroups = new[]
                            {
                                new { periodType = 2, periodTypeName = "Indeværende år", period = new { periodStart = start, periodEnd = end }, planned, remaining = currentYear }
                            }
                        }
                    }
                };
            });
            return new[] { new { serviceAgencyId = 0, employerId = user.OrganisationId, employeeId = user.EmployeeId, balanceGroups = groups.ToList() } };
        }
    }
}
