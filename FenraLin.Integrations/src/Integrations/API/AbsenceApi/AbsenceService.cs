/*
 * Calls the absence HTTP API for one employee: it fetches users, absence types, absences and
 * projects, creates or updates an absence, and deletes an absence group. Each public method first
 * stores the caller's token, and usually the user id, in instance fields. It then builds the URL
 * through GetUrl from a format string and the regular or BG base address, and sends through
 * BaseHttpClientService. The SendAsync override reads those fields to add the userid and Bearer
 * headers, so each request carries the values from the latest call.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using FenraLin.Configuration;
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;
using FenraLin.Integrations.API.AbsenceApi.Interfaces;
using FenraLin.Integrations.RequestProvider;
using FenraLin.Integrations.RequestProvider.API.Common;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FenraLin.Integrations.API.AbsenceApi
{
    public class AbsenceService : BaseHttpClientService, IAbsenceService, ICanConnect
    {
        /// <summary>
        /// Format strings filled by GetUrl: {0} is the base address, {1} the organisation id and
        /// {2} the employee id.
        /// </summary>
        private const string AbsenceUrl = "{0}/{1}/{2}/absence";
        private const string AbsenceUrlApp = "{0}/{1}/{2}/absenceApp";
        private const string AbsenceTypeUrl = "{0}/{1}/{2}/absencetype/visibleforemployee";
        private const string AbsenceTypeAllUrl = "{0}/{1}/{2}/absencetype/getallavailableforemployee";
        private const string ProjectUrl = "{0}/{1}/{2}/project/withcodes";
        private string LocalUrl => _configuration.LocalUrl; //local dev machine

        private readonly Configuration.IConfiguration _configuration;
        /// <summary>
        /// _userId and _securityToken are written by the public methods and read in SendAsync on
        /// every request; _userId stays 0 until a method that takes userId has run.
        /// </summary>
        private int _userId;
        private string _securityToken;
        private bool useLocalService = false;

        private string _language = "";

        public AbsenceService(HttpClient httpClient, Configuration.IConfiguration configuration) : base(httpClient)
        {
            _configuration = configuration;
        }

        public Task<bool> CanConnect(bool isBgUser)
        {
            // Pings the LocalUrl address; the base CanConnect returns true only when the response
            // body is exactly "pong".
            var ping = LocalUrl + "/ping";
            
            return CanConnect(ping);
        }

        public async Task<List<HrUserDto>> GetUsers(string ssoId, string token, bool isBgUser)
        {
            _securityToken = token;
            var uri = isBgUser ? $"{_configuration.AbsenceBGUrl}/user/users"
                : $"{_configuration.AbsenceUrl}/user/users";

            List<HrUserDto> hrUsers;
            // Any failure is caught here, including TokenExpiredException, AuthorizationException
            // and HTTP errors, so callers get null instead of an exception. The userid header
            // carries whatever _userId a previous call left.
            try
            {
                hrUsers = await GetAsync<List<HrUserDto>>(uri);
            }
            catch 
            {
                hrUsers = null;
            }

            return hrUsers;
        }

        public async Task<List<AbsenceTypeDto>> GetAbsenceTypes(int organisationId, int employeeId, string token, bool isBgUser)
        {
            _securityToken = token;
            // The body is an anonymous object holding only EmployeeId; the employee id also
            // appears in the URL.
            var absenceTypeRequest = new { EmployeeId = employeeId };

            var url = GetUrl(AbsenceTypeUrl, organisationId, employeeId, isBgUser);

            return await PostAsync<List<AbsenceTypeDto>>(url, absenceTypeRequest);
        }

        public async Task<List<AbsenceTypeDto>> GetAllAbsenceTypesInOrganisation(int organisationId, int employeeId, string token, bool isBgUser)
        {
            _securityToken = token;
            var url = GetUrl(AbsenceTypeAllUrl, organisationId, employeeId, isBgUser);

            return await GetAsync<List<AbsenceTypeDto>>(url);
        }

        public async Task<List<AbsenceGroupDto>> GetAbsences(int organisationId, int employeeId, string token, bool isBgUser, int userId)
        {
            _userId = userId;
            _securityToken = token;
            // The list covers a window of 365 days either side of the current local time, so
            // absences further than a year back or ahead are not asked for; TypeId 0 is sent as
            // is.
            var absenceRequest = new AbsenceListRequest
            {
                EmployeeId = employeeId,
                From = DateTime.Now - new TimeSpan(365, 0, 0, 0),
                To = DateTime.Now + new TimeSpan(365, 0, 0, 0),
                TypeId = 0,
            };

            var url = GetUrl(AbsenceUrl, organisationId, employeeId, isBgUser);

            return await PostAsync<List<AbsenceGroupDto>>(url, absenceRequest);
        }

        public async Task<AbsenceGroupDto> PostAbsence(int organisationId, int employeeId, AbsenceActionRequest absence, string token, bool isBgUser, int userId)
        {
            _userId = userId;
            _securityToken = token;
            var url = GetUrl(AbsenceUrlApp, organisationId, employeeId, isBgUser);

            // Sent as PUT to the absenceApp path, not the absence path used by GetAbsences and
            // DeleteAbsenceGroup.
            return await PutAsync<AbsenceGroupDto>(url, absence);
        }

        public async Task<bool> DeleteAbsenceGroup(int organisationId, int employeeId,
            AbsenceDeleteRequest request,string token, bool isBgUser, int userId)
        {
            _userId = userId;
            _securityToken = token;
            var url = GetUrl(AbsenceUrl, organisationId, employeeId, isBgUser);

            // Returns true when the result is null: a 204 response or an empty body yields
            // default, which is null for object, while a JSON body that parses to an object gives
            // false. Error statuses throw from HandleResponse rather than returning false.
            var result =  await DeleteAsync<object>(url, request);
            return result == null;
        }

        public async Task<List<ProjectDto>> GetProjects(int organisationId, int employeeId, string token, bool isBgUser, int userId)
        {
            _userId = userId;
            _securityToken = token;
            var projectRequest = new ProjectRequest
            {
                StartDate = null,
                EndDate = null,
            };

            var url = GetUrl(ProjectUrl, organisationId, employeeId, isBgUser);

            return await PostAsync<List<ProjectDto>>(url, projectRequest);
        }

        /// <summary>
        /// Fills the format string with the base address, organisation id and employee id, e.g.
        /// AbsenceUrl with organisation 12 and employee 34 gives &lt;base&gt;/12/34/absence. The
        /// base is LocalUrl when useLocalService is set, otherwise AbsenceBGUrl for BG users and
        /// AbsenceUrl for all others.
        /// </summary>
        private string GetUrl(string baseUrl, int organisationId, int employeeId, bool isBgUser)
        {
            return useLocalService
                ? String.Format(baseUrl, LocalUrl, organisationId, employeeId)
                : String.Format(baseUrl,
                    isBgUser ? _configuration.AbsenceBGUrl : _configuration.AbsenceUrl,
                    organisationId, employeeId);
        }

        /// <summary>
        /// Adds the userid header on every request ("0" if unset) and the Bearer header only for a
        /// non-empty token. It then defers to the base, which still throws TokenExpiredException
        /// before sending once the shared expiry has passed.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            request.Headers.Add("userid", _userId.ToString());
            if(!string.IsNullOrEmpty(_securityToken)) 
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _securityToken);

            return base.SendAsync(request);
        }
    }
}
