/*
 * Client for a survey service's REST API, built on BaseHttpClientService. It looks up and creates
 * end users, checks survey eligibility, and posts responses and declines. Every request passes
 * through the overridden SendAsync. When no token is held or the token has expired, SendAsync
 * first fetches a bearer token with client credentials and sets it as the client's default
 * Authorization header. The IsRefreshingToken flag lets that token post go through SendAsync
 * itself without recursing.
 */
using FenraLin.Integrations.RequestProvider;
using FenraLin.Integrations.Wootric.Entities;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace FenraLin.Integrations.Wootric
{
    public class WootricService : BaseHttpClientService, IWootricService
    {
        public WootricAuthToken Token { get; set; }

        /// <summary>
        /// Set in SendAsync just before the token post and cleared in CreateAuthToken's finally
        /// block.
        /// </summary>
        private bool IsRefreshingToken = false;

        /// <summary>
        /// Returns the first address DNS gives for this host, null if there is none, or a fixed
        /// marker if the lookup throws. CreateResponse sends the result as ip_address.
        /// </summary>
        private string IpAddress()
        {
            try
            {
                return Dns
                    .GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault()?
                    .ToString();
            }
            catch (Exception)
            {
                return "unable_to_resolve";
            }
        }

        private readonly FenraLin.Configuration.IConfiguration _configuration;

        public WootricService(HttpClient httpClient, FenraLin.Configuration.IConfiguration configuration) : base(httpClient)
        {
            _configuration = configuration;
            // Relative paths such as api/v1/end_users resolve against this. The eligibility call
            // prefixes a separate configured URL instead.
            HttpClient.BaseAddress = new Uri(configuration.WootricUrl);
        }

        public async Task<bool> UserIsEligibleForSurvey(EndUser endUser)
        {
            // The lookup is keyed on the user's URL-encoded email; a null endUser throws before
            // any request is sent.
            var settings = await GetAsync<EligibilitySettings>($"{_configuration.WootricEligibilityUrl}/eligible.json?account_token=YOUR_ACCOUNT_TOKEN&email={WebUtility.UrlEncode(endUser.email)}");

            return settings.eligible;
        }

        public async Task<EndUser> GetEndUser(string userId)
        {
            var uri = $"api/v1/end_users?email={WebUtility.UrlEncode(userId)}";
            // The endpoint returns an array filtered by email. The first match is taken, and null
            // is returned when the array is empty. userId is sent as the email value.
            var result = (await GetAsync<EndUser[]>(uri)).FirstOrDefault();

            return result;
        }

        public WootricAuthToken GetAuthToken()
        {
            return Token;
        }

        private async Task<WootricAuthToken> CreateAuthToken()
        {
            // The leading slash makes this resolve to the root of the base address's host,
            // dropping any path in the configured base URL.
            var uri = $"/oauth/token";
            var payload = new
            {
                grant_type = "client_credentials",
                client_id = "YOUR_CLIENT_ID"
            };


            // This post goes through SendAsync too, but IsRefreshingToken is already set, so it
            // does not request another token first. The flag is cleared even when the post fails.
            try
            {
                return await this.PostAsync<WootricAuthToken>(uri, payload);
            }
            finally
            {
                IsRefreshingToken = false;
            }
        }

        /// <summary>
        /// isLeader is formatted with bool.ToString, so the query carries True or False.
        /// </summary>
        public async Task<EndUser> CreateUser(string userId, string eMail, bool isLeader)
        {
            // The user is created from query parameters with no body; the values are escaped.
            var data = $"api/v1/end_users?email={WebUtility.UrlEncode(userId)}&properties[IsLeader]={isLeader}&properties[e-mail]={WebUtility.UrlEncode(eMail)}";

            var result = await PostAsync<EndUser>(data, null);

            return result;
        }

        public async Task<bool> CreateResponse(int endUserId, int rating, string message)
        {
            // created_at is the current time in Unix seconds; for example, one minute after the
            // epoch gives 60. rating is sent as given, with no range check here.
            var uri = $"api/v1/end_users/{endUserId}/responses?score={rating}&origin_url=FenraLin&ip_address={ IpAddress()}&created_at={DateTimeOffset.Now.ToUnixTimeSeconds()}";

            // text is left out when message is null; an empty message still adds an empty text
            // parameter.
            if (message != null)
            {
                uri += $"&text={Uri.EscapeDataString(message)}";
            }

            await PostAsync<object>(uri, null);

            // Returns true whenever the post completes without throwing; the post's result is
            // discarded.
            return true;
        }

        public async Task<bool> CreateDecline(int endUserId)
        {
            var uri = $"api/v1/end_users/{endUserId}/declines?origin_url=FenraLin&created_at={DateTimeOffset.Now.ToUnixTimeSeconds()}";

            await PostAsync<object>(uri, null);

            return true;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            // A null token counts as expired. While IsRefreshingToken is true, the inner token
            // post skips this block and goes straight to the base send.
            if ((Token?.IsExpired ?? true) && !IsRefreshingToken)
            {
                IsRefreshingToken = true;
                Token = await CreateAuthToken();

                // Written to the client's default headers, so every later request carries it until
                // the next refresh replaces it.
                HttpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token?.AccessToken);

            }

            return await base.SendAsync(request);
        }
    }
}
