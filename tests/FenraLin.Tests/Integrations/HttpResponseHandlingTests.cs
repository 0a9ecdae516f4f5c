/*
 * Tests HrService with an HttpClient whose handler returns a fixed status and body and keeps the
 * request it was given, so no network is used. Client builds a new service and handler for each
 * case. The token expiry set through one client is seen by the others, so Dispose resets it after
 * every test; without this, the past expiry set in the expired-token test would refuse the tests
 * that run after it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FenraLin.Integrations.HrApi;
using FenraLin.Integrations.HrApi.Entities.API;
using FenraLin.Integrations.RequestProvider;
using Xunit;

namespace FenraLin.Tests.Integrations
{
    /// <summary>
    /// BaseHttpClientService's answer handling, through the HR API client as the app uses it.
    /// </summary>
    public class HttpResponseHandlingTests : IDisposable
    {
        /// <summary>
        /// Returns the same status and body for any request and keeps the request it received, so a
        /// test can check the URL and headers afterwards. Request stays null when nothing was sent.
        /// </summary>
        private class AnswerHandler : HttpMessageHandler
        {
            private readonly HttpStatusCode _status;
            private readonly string _body;
            public HttpRequestMessage Request { get; private set; }

            public AnswerHandler(HttpStatusCode status, string body)
            {
                _status = status;
                _body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
            {
                Request = request;
                return Task.FromResult(new HttpResponseMessage(_status) { Content = new StringContent(_body) });
            }
        }

        /// <summary>
        /// The base URL has no trailing slash, and the success test shows the organisation,
        /// employee and resource segments added after /hr. The body defaults to empty, which is
        /// what the empty-body case relies on.
        /// </summary>
        private static (HrService, AnswerHandler) Client(HttpStatusCode status, string body = "")
        {
            TestPlatform.Init();
            var handler = new AnswerHandler(status, body);
            var config = new FenraLin.Configuration.Configuration { HrApiBaseUrl = "http://localhost:5000/hr" };
            return (new HrService(new HttpClient(handler), config), handler);
        }

        public void Dispose()
        {
            // DateTime.MaxValue means the token never counts as expired, so no later test is
            // refused by an expiry set here.
            Client(HttpStatusCode.OK).Item1.SetTokenExpiration(DateTime.MaxValue);
        }

        [Fact]
        public async Task SuccessIsReadAsJsonWithTheBearerToken()
        {
            // The body uses camelCase names and the string "Required" for hasAmount, which the
            // asserts show mapped to Code and the SalaryCodeFieldOption enum.
            var (client, handler) = Client(HttpStatusCode.OK, "[{\"code\":1200,\"description\":\"Kørsel\",\"options\":{\"hasAmount\":\"Required\"}}]");

            List<ApiSalaryType> types = await client.GetSalaryTypes(576, 124262, "jwt", false);

            // The ids 576 and 124262 end up as path segments in the order organisation, then
            // employee.
            Assert.Equal("http://localhost:5000/hr/organisations/576/employees/124262/salarytypes", handler.Request.RequestUri.ToString());
            Assert.Equal("Bearer jwt", handler.Request.Headers.Authorization.ToString());
            Assert.Equal(1200, types[0].Code);
            Assert.Equal(SalaryCodeFieldOption.Required, types[0].Options.HasAmount);
        }

        [Theory]
        [InlineData(HttpStatusCode.Unauthorized)]
        [InlineData(HttpStatusCode.Forbidden)]
        public async Task RefusedAccessThrowsAuthorizationException(HttpStatusCode status)
        {
            var (client, _) = Client(status, "no access");

            // Both 401 and 403 become AuthorizationException, and the answer body becomes its
            // message.
            var ex = await Assert.ThrowsAsync<AuthorizationException>(() => client.GetSalaryTypes(1, 2, "jwt", false));
            Assert.Equal("no access", ex.Message);
        }

        [Fact]
        public async Task OtherFailuresCarryTheirStatusCode()
        {
            var (client, _) = Client(HttpStatusCode.InternalServerError, "broken");

            // Any other failing status becomes HttpRequestExceptionEx, with the status kept in
            // HttpCode.
            var ex = await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => client.GetSalaryTypes(1, 2, "jwt", false));
            Assert.Equal(HttpStatusCode.InternalServerError, ex.HttpCode);
        }

        [Fact]
        public async Task NoContentAndEmptyBodyGiveDefault()
        {
            // A 204 and a 200 with an empty body both come back as null rather than failing in
            // deserialization.
            Assert.Null(await Client(HttpStatusCode.NoContent).Item1.GetSalaries(1, 2, "jwt", false));
            Assert.Null(await Client(HttpStatusCode.OK, "").Item1.GetSalaries(1, 2, "jwt", false));
        }

        [Fact]
        public async Task ExpiredTokenStopsTheRequestBeforeItIsSent()
        {
            var (client, handler) = Client(HttpStatusCode.OK, "[]");
            client.SetTokenExpiration(DateTime.UtcNow.AddMinutes(-1));

            await Assert.ThrowsAsync<TokenExpiredException>(() => client.GetSalaryTypes(1, 2, "jwt", false));
            // The expiry is checked before the handler runs, so Request is still null: no request
            // ever reached the transport.
            Assert.Null(handler.Request);
        }
    }
}
