// Stand-in for the company's HR API: real-time balances, payroll status, salary types, salary
// registrations and files of the employee, and the leader's approval lists (what still awaits a
// decision) and decisions, all over the shared store.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace FenraLin.Servers
{
    public static class HrApi
    {
        public class SalaryBody
        {
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }
            public string Comment { get; set; }
            public string Name { get; set; }
            public int? FileInfoId { get; set; }
            public int SalaryId { get; set; }
            public int? ProjectId { get; set; }
            public List<ElementBody> SalaryRegistrationElements { get; set; }
        }

        public class ElementBody
        {
            public string SalaryRegistrationElementType { get; set; }
            public string Value { get; set; }
            public string SalaryItemElementDescription { get; set; }
        }

        /// <summary>A leader's decision: the JSON of the app's employee salary or absence entry.</summary>
        public class DecisionBody
        {
            public int? ApprovalStatus { get; set; }
            public string RejectionComment { get; set; }
            public string DisapprovalComment { get; set; }
            public List<DecisionElement> AbsenceRegistrations { get; set; }
        }

        public class DecisionElement
        {
            public string Id { get; set; }
            public int? ApprovalStatus { get; set; }
        }

        public class FileBody
        {
            public byte[] FileData { get; set; }
            public string FileName { get; set; }
        }

        private const string Employee = "/hr/organisations/{org:int}/employees/{emp:int}";

        public static void Map(WebApplication app)
        {
            app.MapGet(Employee + "/realtimesaldi", (HttpContext context, State state, int org, int emp) =>
            {
                var caller = State.User(context);
                lock (state) return State.NotOwn(caller, org, emp) ?? Results.Json(state.Balances(caller));
            });

            app.MapGet("/hr/organisations/{org:int}/payrollstatus", (HttpContext context, State state, int org) =>
                State.User(context).OrganisationId != org ? State.Problem(403, "Not your organisation")
                : Results.Json(new { organisationId = new { value = org }, isLocked = state.Seed.Organisations.First(o => o.Id == org).PayrollLocked }));

            app.MapGet(Employee + "/salarytypes", (HttpContext context, State state, int org, int emp) =>
                State.NotOwn(State.User(context), org, emp) ?? Results.Json(state.Seed.SalaryTypes));

            app.MapGet("/hr/organisations/{org:int}/salarytypes", (HttpContext context, State state, int org) =>
                State.User(context).OrganisationId != org ? State.Problem(403, "Not your organisation") : Results.Json(state.Seed.SalaryTypes));

            app.MapGet(Employee + "/salaryregistrations", (HttpContext context, State state, int org, int emp) =>
            {
                var refused = State.NotOwn(State.User(context), org, emp);
                if (refused != null) return refused;
                lock (state) return Results.Json(new { data = state.Salaries.Where(r => r.EmployeeId == emp).Select(state.SalaryView).ToList() });
            });

            app.MapPost(Employee + "/salaryregistrations", (HttpContext context, State state, int org, int emp, SalaryBody body) =>
            {
                var caller = State.User(context);
                var refused = State.NotOwn(caller, org, emp);
                if (refused != null) return refused;
                var type = state.Seed.SalaryTypes.FirstOrDefault(t => t.Code == body.SalaryId);
                if (type == null) return State.Problem(400, "Unknown salary type");
                if (body.ProjectId != null && state.Seed.Projects.All(p => p.ProjectId != body.ProjectId)) return State.Problem(400, "Unknown project");
                var registration = new SalaryRegistration
                {
                    Id = Guid.NewGuid().ToString(),
                    EmployeeId = emp,
                    OrganisationId = org,
                    SalaryId = body.SalaryId,
                    Name = body.Name ?? type.Description,
                    Comment = body.Comment,
                    StartDate = body.StartDate,
                    EndDate = body.EndDate,
                    FileInfoId = body.FileInfoId,
                    ProjectId = body.ProjectId,
                    ApprovalStatus = State.Pending,
                    UpdatedDate = DateTime.Now,
                    UpdatedBy = caller.UserName,
                    SalaryItemDescription = type.Description,
                    Elements = (body.SalaryRegistrationElements ?? new List<ElementBody>())
                        .Select(e => (Guid.NewGuid().ToString(), e.SalaryRegistrationElementType, e.Value, e.SalaryItemElementDescription ?? type.Description)).ToList()
                };
                lock (state)
                {
                    state.Salaries.Add(registration);
                    return Results.Json(new { data = new[] { state.SalaryView(registration) } });
                }
            });

            app.MapDelete(Employee + "/salaryregistrations/{groupId}", (HttpContext context, State state, int org, int emp, string groupId, int? fileInfoId) =>
            {
                var refused = State.NotOwn(State.User(context), org, emp);
                if (refused != null) return refused;
                lock (state)
                {
                    if (state.Salaries.RemoveAll(r => r.Id == groupId && r.EmployeeId == emp) == 0) return State.Problem(404, "No such salary registration");
                    if (fileInfoId.HasValue && state.Files.TryGetValue(fileInfoId.Value, out var file) && file.EmployeeId == emp) state.Files.Remove(file.Id);
                    return Results.Ok();
                }
            });

            app.MapPost(Employee + "/files", (HttpContext context, State state, int org, int emp, FileBody body) =>
            {
                var refused = State.NotOwn(State.User(context), org, emp);
                if (refused != null) return refused;
                lock (state)
                {
                    var file = new StoredFile { Id = state.NextFileId(), EmployeeId = emp, OrganisationId = org, FileName = body.FileName, FileData = body.FileData ?? new byte[0] };
                    state.Files[file.Id] = file;
                    return Results.Json(file.Id);
                }
            });

            // A leader fetches an employee's attachment under the leader's own employee path.
            app.MapGet(Employee + "/files/{fileId:int}", (HttpContext context, State state, int org, int emp, int fileId) =>
            {
                var caller = State.User(context);
                var refused = State.NotOwn(caller, org, emp);
                if (refused != null) return refused;
                lock (state)
                    return state.Files.TryGetValue(fileId, out var file) && (file.EmployeeId == emp || state.Approves(caller, file.EmployeeId, file.OrganisationId))
                        ? Results.Json(new { fileName = file.FileName, fileData = file.FileData, id = file.Id })
                        : State.Problem(404, "No such file");
            });

            app.MapGet("/hr/organisations/{org:int}/approvals/salaryregistrations", (HttpContext context, State state, int org, int employeeId) =>
            {
                var leader = State.User(context);
                if (!leader.IsLeader || leader.OrganisationId != org) return State.Problem(403, "Not a leader of this organisation");
                lock (state)
                    return Results.Json(state.Salaries
                        .Where(r => r.ApprovalStatus == State.Pending && state.Approves(leader, r.EmployeeId, r.OrganisationId) && (employeeId == 0 || r.EmployeeId == employeeId))
                        .Select(r =>
                        {
                            var employee = state.Employee(r.EmployeeId);
                            return new { id = r.Id, type = "salaryRegistration", attributes = state.SalaryAttributes(r), firstName = employee.GivenName, lastName = employee.FamilyName, initials = employee.Initials };
                        }).ToList());
            });

            app.MapGet("/hr/organisations/{org:int}/approvals/absenceregistrations", (HttpContext context, State state, int org, int employeeId) =>
            {
                var leader = State.User(context);
                if (!leader.IsLeader || leader.OrganisationId != org) return State.Problem(403, "Not a leader of this organisation");
                lock (state)
                    return Results.Json(state.Absences
                        .Where(g => State.Status(g) == "Pending" && state.Approves(leader, g.EmployeeId, g.OrganisationId) && (employeeId == 0 || g.EmployeeId == employeeId))
                        .Select(g =>
                        {
                            var employee = state.Employee(g.EmployeeId);
                            return new { id = g.GroupId, type = "absenceRegistration", attributes = state.HrAbsenceView(g), firstName = employee.GivenName, lastName = employee.FamilyName, initials = employee.Initials };
                        }).ToList());
            });

            app.MapPut("/hr/organisations/{org:int}/approvals/salaryregistrations/{groupId}", (HttpContext context, State state, int org, string groupId, DecisionBody body) =>
            {
                var leader = State.User(context);
                if (!IsDecision(body.ApprovalStatus)) return State.Problem(400, "Unknown approval status");
                lock (state)
                {
                    var registration = state.Salaries.FirstOrDefault(r => r.Id == groupId && r.OrganisationId == org && state.Approves(leader, r.EmployeeId, r.OrganisationId));
                    if (registration == null) return State.Problem(404, "No such registration to decide on");
                    registration.ApprovalStatus = body.ApprovalStatus.Value;
                    registration.RejectionComment = body.ApprovalStatus == State.Rejected ? body.RejectionComment : null;
                    registration.UpdatedDate = DateTime.Now;
                    registration.UpdatedBy = leader.UserName;
                    return Results.Json(new { data = new[] { state.SalaryView(registration) } });
                }
            });

            app.MapPut("/hr/organisations/{org:int}/approvals/absenceregistrations/{groupId}", (HttpContext context, State state, int org, string groupId, DecisionBody body) =>
            {
                var leader = State.User(context);
                var decisions = body.AbsenceRegistrations ?? new List<DecisionElement>();
                if (decisions.Any(d => !IsDecision(d.ApprovalStatus))) return State.Problem(400, "Unknown approval status");
                lock (state)
                {
                    var group = state.Absences.FirstOrDefault(g => g.GroupId == groupId && g.OrganisationId == org && state.Approves(leader, g.EmployeeId, g.OrganisationId));
                    if (group == null) return State.Problem(404, "No such registration to decide on");
                    var now = DateTime.Now;
                    foreach (var decision in decisions)
                    {
                        var element = group.Elements.FirstOrDefault(e => e.Id == decision.Id);
                        if (element == null) continue;
                        element.ApprovalStatus = decision.ApprovalStatus.Value;
                        element.AuditTrail = now;
                    }
                    group.RejectionComment = State.Status(group) == "Rejected" ? body.DisapprovalComment ?? body.RejectionComment : null;
                    group.UpdatedDate = now;
                    group.UpdatedBy = leader.UserName;
                    return Results.Json(state.HrAbsenceView(group));
                }
            });
        }

        private static bool IsDecision(int? status) => status == State.Pending || status == State.Approved || status == State.Rejected;
    }
}
