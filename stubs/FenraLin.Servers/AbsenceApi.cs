// Stand-in for the company's absence API: the signed-in user's HR users, absence types, projects,
// and the employee's absence groups (list, post or update, delete), kept in the shared store; an
// absence that takes more than is left this year of its entitlement is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace FenraLin.Servers
{
    public static class AbsenceApi
    {
        public class ListBody
        {
            public DateTime From { get; set; }
            public DateTime To { get; set; }
            public int TypeId { get; set; }
        }

        public class ActionBody
        {
            public GroupBody Absence { get; set; }
        }

        public class GroupBody
        {
            public string GroupId { get; set; }
            public SeedAbsenceType Type { get; set; }
            public string Name { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime? EndDate { get; set; }
            public decimal Duration { get; set; }
            public string ProjectId { get; set; }
            public string Comment { get; set; }
            public int? CalendarCode { get; set; }
            public decimal? Rate { get; set; }
            public string ICalEventId { get; set; }
            public List<RegistrationBody> Registrations { get; set; }
        }

        public class RegistrationBody
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public decimal Duration { get; set; }
        }

        public class DeleteBody
        {
            public string GroupId { get; set; }
        }

        public class ProjectBody
        {
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }
        }

        public static void Map(WebApplication app)
        {
            app.MapGet("/absence/user/users", (HttpContext context, State state) =>
            {
                var caller = State.User(context);
                return state.Seed.Users.Where(u => u.SsoId == caller.SsoId).Select(u => new
                {
                    userId = u.UserId,
                    organisationId = u.OrganisationId,
                    employeeId = u.EmployeeId,
                    userName = u.UserName,
                    logonUserId = u.SsoId,
                    payrollSetupId = u.PayrollSetupId,
                    isAppEnabled = u.IsAppEnabled,
                    flexibleRole = new { id = u.Role.Id, nameTextId = u.Role.NameTextId, organisationId = u.OrganisationId, description = u.Role.Description },
                    securityFunctions = new { crudSecurity = u.CrudSecurity, booleanSecurity = u.BooleanSecurity },
                    modules = state.Seed.Organisations.First(o => o.Id == u.OrganisationId).Modules
                }).ToList();
            });

            app.MapPost("/absence/{org:int}/{emp:int}/absencetype/visibleforemployee", (HttpContext context, State state, int org, int emp) =>
                State.NotOwn(State.User(context), org, emp) ?? Results.Json(state.Seed.AbsenceTypes.Where(t => t.IsEnabled && !t.IsProtected)));

            app.MapGet("/absence/{org:int}/{emp:int}/absencetype/getallavailableforemployee", (HttpContext context, State state, int org, int emp) =>
                State.NotOwn(State.User(context), org, emp) ?? Results.Json(state.Seed.AbsenceTypes));

            app.MapPost("/absence/{org:int}/{emp:int}/project/withcodes", (HttpContext context, State state, int org, int emp, ProjectBody body) =>
                State.NotOwn(State.User(context), org, emp) ?? Results.Json(state.Seed.Projects
                    .Where(p => (body.EndDate == null || p.StartDate == null || p.StartDate <= body.EndDate)
                        && (body.StartDate == null || p.EndDate == null || p.EndDate >= body.StartDate))
                    .Select(p => new
                    {
                        projectId = p.ProjectId,
                        projectNumber = p.ProjectNumber,
                        name = p.Name,
                        startDate = p.StartDate,
                        endDate = p.EndDate,
                        absenceTypes = p.AbsenceCodes.Select(code => new { code }),
                        variables = p.SalaryCodes.Select(code => new { code })
                    })));

            app.MapPost("/absence/{org:int}/{emp:int}/absence", (HttpContext context, State state, int org, int emp, ListBody body) =>
            {
                var refused = State.NotOwn(State.User(context), org, emp);
                if (refused != null) return refused;
                lock (state)
                    return Results.Json(state.Absences
                        .Where(g => g.EmployeeId == emp && g.StartDate <= body.To && (g.EndDate ?? g.StartDate) >= body.From
                            && (body.TypeId == 0 || g.Code == body.TypeId.ToString()))
                        .Select(state.AbsenceView).ToList());
            });

            app.MapPut("/absence/{org:int}/{emp:int}/absenceApp", (HttpContext context, State state, int org, int emp, ActionBody body) =>
            {
                var caller = State.User(context);
                var refused = State.NotOwn(caller, org, emp);
                if (refused != null) return refused;
                var posted = body.Absence;
                var type = state.AbsenceType(posted?.Type?.Code);
                if (type == null || !type.IsEnabled) return State.Problem(400, "Unknown absence type");
                var project = string.IsNullOrEmpty(posted.ProjectId) ? null : state.Seed.Projects.FirstOrDefault(p => p.ProjectNumber == posted.ProjectId);
                if (!string.IsNullOrEmpty(posted.ProjectId) && project == null) return State.Problem(400, "Unknown project");
                var entitlement = state.Seed.Entitlements.FirstOrDefault(e => e.Codes.Contains(type.Code));
                lock (state)
                    if (entitlement != null && posted.StartDate.Year == DateTime.Today.Year && posted.Duration > state.Remaining(emp, entitlement, posted.GroupId))
                        return State.Problem(400, $"Not enough {entitlement.Name} left this year");

                var now = DateTime.Now;
                var registrations = posted.Registrations?.Count > 0 ? posted.Registrations
                    : new List<RegistrationBody> { new RegistrationBody { StartDate = posted.StartDate, EndDate = posted.EndDate ?? posted.StartDate, Duration = posted.Duration } };
                lock (state)
                {
                    var group = state.Absences.FirstOrDefault(g => g.GroupId == posted.GroupId && g.EmployeeId == emp);
                    if (group == null)
                    {
                        group = new AbsenceGroup { GroupId = Guid.NewGuid().ToString(), EmployeeId = emp, OrganisationId = org };
                        state.Absences.Add(group);
                    }
                    group.Code = type.Code;
                    group.Name = posted.Name ?? type.Name;
                    group.StartDate = posted.StartDate;
                    group.EndDate = posted.EndDate;
                    group.Duration = posted.Duration;
                    group.ProjectId = project?.ProjectId;
                    group.Comment = posted.Comment;
                    group.RejectionComment = null;
                    group.CalendarCode = posted.CalendarCode;
                    group.Rate = posted.Rate;
                    group.ICalEventId = posted.ICalEventId;
                    group.UpdatedDate = now;
                    group.UpdatedBy = caller.UserName;
                    group.Elements = registrations.Select(r => new AbsenceElement
                    {
                        Id = Guid.NewGuid().ToString(),
                        StartDate = r.StartDate,
                        EndDate = r.EndDate,
                        Duration = r.Duration,
                        ApprovalStatus = State.Pending,
                        AuditTrail = now
                    }).ToList();
                    return Results.Json(state.AbsenceView(group));
                }
            });

            app.MapDelete("/absence/{org:int}/{emp:int}/absence", (HttpContext context, State state, int org, int emp, [FromBody] DeleteBody body) =>
            {
                var refused = State.NotOwn(State.User(context), org, emp);
                if (refused != null) return refused;
                lock (state)
                    return state.Absences.RemoveAll(g => g.GroupId == body.GroupId && g.EmployeeId == emp) > 0
                        ? Results.NoContent() : State.Problem(404, "No such absence group");
            });
        }
    }
}
