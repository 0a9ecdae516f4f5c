using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using FenraLin.Integrations.API.AbsenceApi;
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;
using FenraLin.Integrations.HrApi;
using FenraLin.Integrations.HrApi.Entities.API;
using FenraLin.Integrations.MapBox;
using FenraLin.Integrations.RequestProvider;
using FenraLin.Integrations.Sso;
using FenraLin.Integrations.Sso.Enums;
using FenraLin.Integrations.Wootric;
using FenraLin.Servers;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace FenraLin.Tests.Servers
{
    /// <summary>
    /// The app's own clients against the stand-in servers, started on a free loopback port per test.
    /// </summary>
    public class StandInServerTests : IDisposable
    {
        private readonly WebApplication _server;
        private readonly FenraLin.Configuration.Configuration _config;

        public StandInServerTests()
        {
            TestPlatform.Init();
            _server = StandIn.Start("http://127.0.0.1:0");
            var url = _server.Urls.First();
            _config = new FenraLin.Configuration.Configuration
            {
                SsoBaseUrl = url + "/sso/", AbsenceUrl = url + "/absence", AbsenceBGUrl = url + "/absence", HrApiBaseUrl = url + "/hr",
                HrApiBgBaseUrl = url + "/hr", LocalUrl = url, WootricUrl = url + "/wootric/", WootricEligibilityUrl = url + "/wootric-eligibility",
                MapBoxUrl = url + "/mapbox"
            };
        }

        public void Dispose()
        {
            _server.DisposeAsync().AsTask().Wait();
        }

        private async Task<string> SignIn(string cvr, string user, string password, string pin)
        {
            var sso = new SsoService(new HttpClient(), _config);
            var step = await sso.ValidateCredentials(cvr, user, password);
            return (await sso.GenerateSsoTokens(step.Token, pin)).AuthToken;
        }

        private static JsonElement Claims(string jwt)
        {
            var payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
            return JsonDocument.Parse(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))).RootElement;
        }

        [Fact]
        public async Task LoginRoundTripGivesAJwtAndARefreshTokenThatWorksOnce()
        {
            var sso = new SsoService(new HttpClient(), _config);

            var step = await sso.ValidateCredentials("11223344", "mette", "Sommer2026");
            var tokens = await sso.GenerateSsoTokens(step.Token, "1234");
            var refreshed = await sso.GetNewTokensFromRefresh(tokens.RefreshToken);

            Assert.Equal(SsoStatusCodes.Success, step.Status);
            var claims = Claims(tokens.AuthToken);
            Assert.Equal("11223344000101", claims.GetProperty("sso_id").GetString());
            Assert.Equal("11223344", claims.GetProperty("cvr").GetString());
            Assert.Equal("Jensen", claims.GetProperty("family_name").GetString());
            Assert.InRange(claims.GetProperty("exp").GetInt64() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 3000, 3600);
            Assert.NotEqual(tokens.RefreshToken, refreshed.RefreshToken);
            await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => sso.GetNewTokensFromRefresh(tokens.RefreshToken));
            var users = await new AbsenceService(new HttpClient(), _config).GetUsers("11223344000101", refreshed.AuthToken, false);
            Assert.Equal(1001, users.Single().EmployeeId);
        }

        [Fact]
        public async Task WrongPasswordPinOrPlaceholderTokenIsRefused()
        {
            var sso = new SsoService(new HttpClient(), _config);

            Assert.Equal(SsoStatusCodes.InvalidToken, (await sso.ValidateCredentials("11223344", "mette", "wrong")).Status);
            var step = await sso.ValidateCredentials("11223344", "mette", "Sommer2026");
            var ex = await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => sso.GenerateSsoTokens(step.Token, "0000"));
            Assert.Equal(HttpStatusCode.Unauthorized, ex.HttpCode);
            await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => sso.GetNewTokensFromRefresh("<REFRESH_TOKEN>"));
        }

        [Fact]
        public async Task PostedAbsenceIsReadBackCountedInTheBalanceAndDecidedByTheLeader()
        {
            var jwt = await SignIn("11223344", "mette", "Sommer2026", "1234");
            var absences = new AbsenceService(new HttpClient(), _config);
            var hr = new HrService(new HttpClient(), _config);
            var day = new DateTime(DateTime.Today.Year, 12, 28);
            var request = new AbsenceActionRequest
            {
                EmployeeId = 1001,
                Absence = new AbsenceGroupDto
                {
                    Type = new AbsenceTypeDto { Code = "10" }, Name = "Ferie", StartDate = day, EndDate = day.AddDays(1), Duration = 2, ProjectId = null, Comment = "Jul",
                    Registrations = { new AbsenceRegistrationDto { StartDate = day, EndDate = day.AddDays(1), Duration = 2 } }
                }
            };

            Assert.True(await absences.CanConnect(false));
            var posted = await absences.PostAbsence(42, 1001, request, jwt, false, 501);
            var listed = (await absences.GetAbsences(42, 1001, jwt, false, 501)).Single();
            var balance = (await hr.GetRealTimeSaldi(1001, 42, 0, jwt, false)).Single().BalanceGroups.First(g => g.SetupCategoryId == 1);

            Assert.Equal(posted.GroupId, listed.GroupId);
            Assert.Equal(("10", "Pending", day, 2m, "Jul"), (listed.Type.Code, listed.Status, listed.StartDate, listed.Duration, listed.Comment));
            Assert.Equal(23f, balance.TotalRemaining);

            var leaderJwt = await SignIn("11223344", "lars", "Vinter2026", "4321");
            var pending = (await hr.GetAbsenceRegistrationsByEmployees(42, 0, leaderJwt, false)).Single();
            Assert.Equal(("Mette", posted.GroupId, 10, 0), (pending.FirstName, pending.Id, pending.Attributes.AbsenceRegistrationElements[0].AbsenceTypeCode, pending.Attributes.AbsenceRegistrationElements[0].ApprovalStatus.Value));
            var decision = new HttpRequestMessage(HttpMethod.Put, $"{_config.HrApiBaseUrl}/organisations/42/approvals/absenceregistrations/{posted.GroupId}")
            {
                Content = new StringContent($"{{\"groupId\":\"{posted.GroupId}\",\"disapprovalComment\":\"Travlt\",\"absenceRegistrations\":[{{\"id\":\"{pending.Attributes.AbsenceRegistrationElements[0].Id}\",\"approvalStatus\":2}}]}}", Encoding.UTF8, "application/json")
            };
            decision.Headers.Authorization = new AuthenticationHeaderValue("Bearer", leaderJwt);
            Assert.Equal(HttpStatusCode.OK, (await new HttpClient().SendAsync(decision)).StatusCode);

            var decided = (await absences.GetAbsences(42, 1001, jwt, false, 501)).Single();
            Assert.Equal(("Rejected", "Travlt"), (decided.Status, decided.RejectionComment));
            Assert.Equal(25f, (await hr.GetRealTimeSaldi(1001, 42, 0, jwt, false)).Single().BalanceGroups.First(g => g.SetupCategoryId == 1).TotalRemaining);
            Assert.True(await absences.DeleteAbsenceGroup(42, 1001, new AbsenceDeleteRequest { EmployeeId = 1001, GroupId = posted.GroupId }, jwt, false, 501));
            Assert.Empty(await absences.GetAbsences(42, 1001, jwt, false, 501));
        }

        [Fact]
        public async Task PostedSalaryAppearsForTheEmployeeAndTheLeader()
        {
            var jwt = await SignIn("11223344", "mette", "Sommer2026", "1234");
            var hr = new HrService(new HttpClient(), _config);
            var post = new PostSalaryRegistration
            {
                SalaryId = 9011, Name = "Kørsel", StartDate = DateTime.Today, EndDate = DateTime.Today, ProjectId = 7,
                SalaryRegistrationElements = new List<PostSalaryRegistrationElement> { new PostSalaryRegistrationElement { SalaryRegistrationElementType = "Units", Value = "156.6" } }
            };

            var created = (await hr.PostSalary(42, 1001, jwt, post, false)).Data.Single();
            var mine = (await hr.GetSalaries(42, 1001, jwt, false)).Data.Single();
            var leaderJwt = await SignIn("11223344", "lars", "Vinter2026", "4321");
            var listed = (await hr.GetSalaryRegistrationsByEmployees(42, 0, leaderJwt, false)).Single();

            Assert.Equal((created.Id, 9011u, 0u), (mine.Id, mine.Attributes.SalaryId.Value, mine.Attributes.ApprovalStatus.Value));
            Assert.Equal((SalaryRegistrationElementType.Units, "156.6"), (mine.Attributes.SalaryRegistrationElements[0].SalaryRegistrationElementType.Value, mine.Attributes.SalaryRegistrationElements[0].Value));
            Assert.Equal(("Jensen", created.Id), (listed.LastName, listed.Id));
            Assert.Empty(await hr.GetSalaryRegistrationsByEmployees(42, 1002, leaderJwt, false));
            Assert.Equal(HttpStatusCode.OK, await hr.DeleteSalary(42, 1001, created.Id, null, jwt, false));
        }

        [Fact]
        public async Task RequestsWithoutAValidBearerTokenGet401()
        {
            var jwt = await SignIn("11223344", "mette", "Sommer2026", "1234");
            var forged = jwt.Substring(0, jwt.LastIndexOf('.') + 1) + "AAAA";

            await Assert.ThrowsAsync<AuthorizationException>(() => new AbsenceService(new HttpClient(), _config).GetAbsences(42, 1001, forged, false, 501));
            await Assert.ThrowsAsync<AuthorizationException>(() => new HrService(new HttpClient(), _config).GetSalaries(42, 1001, null, false));
            Assert.Equal(HttpStatusCode.Unauthorized, (await new HttpClient().GetAsync(_config.HrApiBaseUrl + "/organisations/42/salarytypes")).StatusCode);
        }

        [Fact]
        public async Task SurveyStoresTheUserAndTheResponse()
        {
            var survey = new WootricService(new HttpClient(), _config);

            Assert.Null(await survey.GetEndUser("11223344000101"));
            var user = await survey.CreateUser("11223344000101", "mette@example.com", false);
            Assert.True(await survey.UserIsEligibleForSurvey(user));
            await survey.CreateResponse(user.id, 9, "Fin app");

            Assert.False(await survey.UserIsEligibleForSurvey(user));
            var stored = await survey.GetEndUser("11223344000101");
            Assert.Equal((9, "Fin app", "mette@example.com"), (stored.last_response.score, stored.last_response.text, stored.properties["e-mail"].ToString()));
        }

        [Fact]
        public async Task AddressesCompleteAndRoutesHaveTheirDistance()
        {
            var addresses = new AddressCompletionProvider(new HttpClient(), _config);

            var odense = (await addresses.AutocompleteAddress("Flakhaven 2")).Single();
            var aarhus = await addresses.LookupAddressFromLatLon(10.2, 56.15);
            var route = await new RouteProvider(new HttpClient(), _config).ComputeRoute(odense, aarhus);

            Assert.Equal("Flakhaven 2, 5000 Odense C", odense.place_name_da);
            Assert.Equal("address.1002", aarhus.id);
            Assert.InRange(route.routes[0].DistanceInKilometers(), 84.5, 85.5);
            Assert.Equal("pong", await new HttpClient().GetStringAsync(_config.LocalUrl + "/ping"));
        }
    }
}
