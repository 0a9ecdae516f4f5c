/*
 * Builds HR API URLs and sends the requests through the base HTTP client service. Every public
 * call first stores the token it is given in _securityToken, then builds its URL with GetUrl from
 * one of two templates and the base URL that isBgUser selects. It then calls GetAsync, PostAsync
 * or PutAsync, or calls SendAsync directly for the delete. The overridden SendAsync reads the
 * stored token and adds it as the Authorization header, so the token must be stored before the
 * request is made, as each method does on its first line.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using FenraLin.Configuration;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;
using FenraLin.Integrations.HrApi.Entities.API;
using FenraLin.Integrations.HrApi.Interfaces;
using FenraLin.Integrations.RequestProvider;

namespace FenraLin.Integrations.HrApi
{
    /// <summary>
    /// Client of the HR API: balances, payroll status, salary types and registrations, the
    /// leader's view of the employees' registrations, and file attachments. Like the absence
    /// service, each call hands in the token that SendAsync sends as the bearer.
    /// </summary>
    public class HrService : BaseHttpClientService, IHrService
    {
        /// <summary>
        /// Placeholders are the base URL, the organisation id and the employee id. For example,
        /// base B, organisation 12 and employee 345 give B/organisations/12/employees/345.
        /// </summary>
        private const string EmployeeUrl = "{0}/organisations/{1}/employees/{2}";
        /// <summary>
        /// This template has no third placeholder, so string.Format drops the employee id that
        /// GetUrl passes in.
        /// </summary>
        private const string OrganisationUrl = "{0}/organisations/{1}";

        private readonly IConfiguration _configuration;
        /// <summary>
        /// Shared by all calls on one instance: each method overwrites it and SendAsync reads it.
        /// </summary>
        private string _securityToken;

        public HrService(HttpClient httpClient, IConfiguration configuration) : base(httpClient)
        {
            _configuration = configuration;
        }

        public Task<bool> CanConnect(bool isBgUser)
        {
            // Pings the base URL that isBgUser chooses, with no organisation or employee in the
            // path.
            return CanConnect($"{BaseUrl(isBgUser)}/ping");
        }

        public Task<List<RealTimeSaldiDTO>> GetRealTimeSaldi(int employeeId, int organisationId, int payrollSetupId, string jwt, bool isBgUser)
        {
            _securityToken = jwt;
            // The payroll setup goes in the query string, for example
            // B/organisations/12/employees/345/realtimesaldi?payrollSetupId=3.
            return GetAsync<List<RealTimeSaldiDTO>>($"{GetUrl(EmployeeUrl, organisationId, employeeId, isBgUser)}/realtimesaldi?payrollSetupId={payrollSetupId}");
        }

        /// <summary>
        /// True while the organisation's payroll is locked for processing.
        /// </summary>
        public async Task<bool> GetPayrollStatus(int organisationId, string token, bool isBgUser)
        {
            _securityToken = token;
            var status = await GetAsync<PayrollStatus>($"{GetUrl(OrganisationUrl, organisationId, 0, isBgUser)}/payrollstatus");
            // A null answer counts as unlocked.
            return status?.IsLocked ?? false;
        }

        public Task<SalaryRegistration> GetSalaries(int organisationId, int employeeId, string token, bool isBgUser)
        {
            _securityToken = token;
            return GetAsync<SalaryRegistration>($"{GetUrl(EmployeeUrl, organisationId, employeeId, isBgUser)}/salaryregistrations");
        }

        public Task<SalaryRegistration> PostSalary(int organisationId, int employeeId, string jwtToken, PostSalaryRegistration postSalaryRegistration, bool isBgUser)
        {
            _securityToken = jwtToken;
            return PostAsync<SalaryRegistration>($"{GetUrl(EmployeeUrl, organisationId, employeeId, isBgUser)}/salaryregistrations", postSalaryRegistration);
        }

        /// <summary>
        /// Deletes a salary registration group and, when it has one, its attached file; the status
        /// code of the answer tells the caller whether it is gone.
        /// </summary>
        public async Task<HttpStatusCode> DeleteSalary(int organisationId, int employeeId, string groupId, int? fileInfoId, string token, bool isBgUser)
        {
            _securityToken = token;
            var url = $"{GetUrl(EmployeeUrl, organisationId, employeeId, isBgUser)}/salaryregistrations/{groupId}";
            // Without a file id the URL ends at the group id. With group g1 and file 7 it ends in
            // /salaryregistrations/g1?fileInfoId=7.
            if (fileInfoId.HasValue)
            {
                url += $"?fileInfoId={fileInfoId.Value}";
            }
            var response = await SendAsync(new HttpRequestMessage(HttpMethod.Delete, url));
            // The status code is returned as it is; this method does not check it for success.
            return response.StatusCode;
        }

        public Task<List<ApiSalaryType>> GetSalaryTypes(int organisationId, int employeeId, string token, bool isBgUser)
        {
            _securityToken = token;
            return GetAsync<List<ApiSalaryType>>($"{GetUrl(EmployeeUrl, organisationId, employeeId, isBgUser)}/salarytypes");
        }

        public Task<List<ApiSalaryType>> GetAllSalaryTypesInOrganisation(int organisationId, string token, bool isBgUser)
        {
            _securityToken = token;
            return GetAsync<List<ApiSalaryType>>($"{GetUrl(OrganisationUrl, organisationId, 0, isBgUser)}/salarytypes");
        }

        /// <summary>
        /// The registrations of the employees the signed-in leader approves; employee 0 means all
        /// of them.
        /// </summary>
        public Task<List<SalaryRegistrationDataExtended>> GetSalaryRegistrationsByEmployees(int organisationId, int employeeId, string token, bool isBgUser)
        {
            _securityToken = token;
            // The organisation template is used, so employeeId reaches the server only through the
            // query string, not through the path.
            return GetAsync<List<SalaryRegistrationDataExtended>>($"{GetUrl(OrganisationUrl, organisationId, 0, isBgUser)}/approvals/salaryregistrations?employeeId={employeeId}");
        }

        public Task<List<AbsenceRegistrationDataExtended>> GetAbsenceRegistrationsByEmployees(int organisationId, int employeeId, string token, bool isBgUser)
        {
            _securityToken = token;
            return GetAsync<List<AbsenceRegistrationDataExtended>>($"{GetUrl(OrganisationUrl, organisationId, 0, isBgUser)}/approvals/absenceregistrations?employeeId={employeeId}");
        }

        /// <summary>
        /// Sends the leader's decision on an employee's salary registration: the stored entry, with
        /// its approval status and rejection comment, as the HR API reads it.
        /// </summary>
        public Task<SalaryRegistration> UpdateSalaryRegistration(int organisationId, int employeeId, string token, EmployeeSalaryEntry entry, bool isBgUser)
        {
            _securityToken = token;
            // employeeId is passed to GetUrl, but the organisation template has no slot for it, so
            // the path holds only the organisation and the group id. The whole stored entry is the
            // request body.
            return PutAsync<SalaryRegistration>($"{GetUrl(OrganisationUrl, organisationId, employeeId, isBgUser)}/approvals/salaryregistrations/{entry.GroupId}", entry);
        }

        public Task<AbsenceRegistrationDTO> UpdateAbsenceRegistration(int organisationId, int employeeId, string token, EmployeeAbsenceEntry entry, bool isBgUser)
        {
            _securityToken = token;
            return PutAsync<AbsenceRegistrationDTO>($"{GetUrl(OrganisationUrl, organisationId, employeeId, isBgUser)}/approvals/absenceregistrations/{entry.GroupId}", entry);
        }

        public Task<ApiGetFileAttachment> GetFile(string token, GetFileAttachment file, bool isBgUser)
        {
            _securityToken = token;
            // Organisation, employee and file id all come from the request object rather than from
            // separate parameters.
            return GetAsync<ApiGetFileAttachment>($"{GetUrl(EmployeeUrl, file.organisationId, file.employeeId, isBgUser)}/files/{file.fileId}");
        }

        /// <summary>
        /// Uploads a file and returns the id the HR API gave it.
        /// </summary>
        public Task<int> PostFile(int organisationId, string token, PostFileAttachment file, bool isBgUser)
        {
            _securityToken = token;
            // The employee in the path is the file's own EmployeeId, while the organisation comes
            // from the parameter.
            return PostAsync<int>($"{GetUrl(EmployeeUrl, organisationId, file.EmployeeId, isBgUser)}/files", file);
        }

        private string BaseUrl(bool isBgUser)
        {
            // Picks one of the two configured base URLs, and every URL built here starts with the
            // one chosen.
            return isBgUser ? _configuration.HrApiBgBaseUrl : _configuration.HrApiBaseUrl;
        }

        private string GetUrl(string url, int organisationId, int employeeId, bool isBgUser)
        {
            return string.Format(url, BaseUrl(isBgUser), organisationId, employeeId);
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            // A null or empty token leaves the request without an Authorization header instead of
            // sending an empty bearer.
            if (!string.IsNullOrEmpty(_securityToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _securityToken);

            return base.SendAsync(request);
        }
    }
}
