/*
 * Runs a two-factor SSO login against a configured base URL. ValidateCredentials posts the login
 * data and gets back a token; GenerateSsoTokens exchanges that token plus a PIN for an access and
 * refresh token; GetNewTokensFromRefresh later trades a refresh token for a fresh pair. The
 * refresh path is guarded by an AutoResetEvent, so a second refresh arriving while one runs fails
 * at once instead of waiting. The first step folds any failure into a status code, while the other
 * two throw.
 */
using FenraLin.Configuration;
using FenraLin.Integrations.RequestProvider;
using FenraLin.Integrations.Sso.Entities;
using FenraLin.Integrations.Sso.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FenraLin.Integrations.Sso
{
    public class SsoService : BaseHttpClientService, ISsoService
    {
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Starts signaled so the first refresh can enter; WaitOne(0) consumes the signal on entry
        /// and the finally block restores it.
        /// </summary>
        private AutoResetEvent _signal { get; } = new AutoResetEvent(true);

        public SsoService(HttpClient httpClient, IConfiguration configuration) : base(httpClient)
        {
            _httpClient = httpClient;
            // Relative paths such as api/LoginRefreshToken resolve against this. HttpClient
            // rejects BaseAddress changes once it has started sending, so this must happen before
            // the first request.
            _httpClient.BaseAddress = new Uri(configuration.SsoBaseUrl);
        }

        public async Task<ValidateCredentialsResult> ValidateCredentials(string cvr, string username, string password)
        {
            // SmsOrEmail is always sent as "sms"; callers cannot choose another value here.
            Credentials content = new Credentials
            {
                Cvr = cvr,
                Username = username,
                Password = password,
                SmsOrEmail = "sms"
            };

            var validateCredentialsResult = new ValidateCredentialsResult();
            try
            {
                var response = await PostAsync<ValidateCredentialsResult>("api/LoginTwoFactorStep1", content);
                validateCredentialsResult.Token = response.Token;
                validateCredentialsResult.Status = SsoStatusCodes.Success;
            }
            catch
            {
                // Any exception from the post maps to InvalidToken; the exception itself is
                // discarded and Token stays null.
                validateCredentialsResult.Status = SsoStatusCodes.InvalidToken;
            }

            return validateCredentialsResult;
        }

        public async Task<GenerateSsoTokensResult> GetNewTokensFromRefresh(string token)
        {
            // WaitOne(0) never blocks: it returns false at once if another refresh holds the
            // signal, and otherwise takes it. The check sits before the try, so a rejected call
            // does not reach the finally and release a signal it never took.
            if (!_signal.WaitOne(0))
            {
                throw new UnexpectedInvokationException($"Got called while {nameof(GetNewTokensFromRefresh)} was ececuting");
            }
            try
            {
                // This check is inside the try, so the finally still releases the signal when it
                // throws.
                if (string.IsNullOrEmpty(token))
                {
                    throw new InvalidRefreshTokenException(
                        $"Token was empty. Make sure to have a refresh token before calling this method.");
                }

                string jsonObject = JsonConvert.SerializeObject(new
                {
                    token = token
                });

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "api/LoginRefreshToken")
                {
                    Content = new StringContent(jsonObject, Encoding.UTF8, "application/json")
                };
                // The same header is added in GenerateSsoTokens; it is set on each request rather
                // than on the client.
                request.Headers.Add("Ocp-Apim-Subscription-Key", "my-galbemex-app");

                var response = await _httpClient.SendAsync(request);

                // On a non-success status the body is not read; the exception carries the status,
                // reason phrase and request text.
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestExceptionEx(response.StatusCode,
                        $"Reason phrase: {response.ReasonPhrase} - {response.RequestMessage}");
                }

                var responseContent = await response.Content.ReadAsStringAsync();
                JObject responseJson = JObject.Parse(responseContent);

                string accessToken = responseJson["accessToken"].Value<string>();
                string refreshToken = responseJson["refreshToken"].Value<string>();

                // Each empty token gets its own exception type, so a caller can tell a missing
                // access token from a missing refresh token.
                if (string.IsNullOrEmpty(accessToken))
                {
                    throw new InvalidAuthTokenException("Access token is empty");
                }

                if (string.IsNullOrEmpty(refreshToken))
                {
                    throw new InvalidRefreshTokenException("Refreshtoken is empty");
                }

                var result = new GenerateSsoTokensResult
                {
                    AuthToken = accessToken,
                    RefreshToken = refreshToken,
                    Status = SsoStatusCodes.Success
                };

                return result;
            }
            finally
            {
                // Runs on success and on every exception after the guard, so the next refresh can
                // enter.
                _signal.Set();
            }
        }

        /// <summary>
        /// Second login step: posts the token from ValidateCredentials together with the PIN.
        /// Unlike the refresh path, it has no concurrency guard.
        /// </summary>
        public async Task<GenerateSsoTokensResult> GenerateSsoTokens(string token, string pinCode)
        {

            if (string.IsNullOrEmpty(token))
            {
                // A null or empty token is rejected before any request is built.
                throw new NullReferenceException("Token was empty. Call Validate Credentials before calling this method.");
            }

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "api/LoginTwoFactorStep2")
            {
                Content = new StringContent(JsonConvert.SerializeObject(new
                {
                    token = token,
                    pin = pinCode
                }), Encoding.UTF8, "application/json")
            };

            request.Headers.Add("Ocp-Apim-Subscription-Key", "my-galbemex-app");
            var response = await _httpClient.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                // Only the status code is passed on here, without the reason phrase included on
                // the refresh path.
                throw new HttpRequestExceptionEx(response.StatusCode);
            }

            var responseContent = await response.Content.ReadAsStringAsync();
            JObject responseJson = JObject.Parse(responseContent);

            string accessToken = responseJson["accessToken"].Value<string>();
            string refreshToken = responseJson["refreshToken"].Value<string>();

            // Either token being empty gives a single InvalidOperationException, not the separate
            // token exceptions used when refreshing.
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(refreshToken))
            {
                throw new InvalidOperationException("Access or refreshtoken is empty");
            }

            var result = new GenerateSsoTokensResult
            {
                AuthToken = accessToken,
                RefreshToken = refreshToken,
                Status = SsoStatusCodes.Success
            };

            return result;
        }
    }
}
