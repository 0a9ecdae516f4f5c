/*
 * Base class for JSON HTTP services. GetAsync, PostAsync, PutAsync and DeleteAsync all go through
 * SendRequestAsync, which serializes the body and calls the overridable SendAsync. It then hands
 * the response to HandleResponse, which maps errors to exceptions and deserializes the body.
 * Derived classes override SendAsync to add headers and then call the base, which refuses to send
 * once the static token expiry has passed. The local-host methods build their own client per call
 * and skip SendAsync.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Prisatix.Xamarin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Xamarin.Forms;

namespace FenraLin.Integrations.RequestProvider
{
    public class BaseHttpClientService
    {
        protected readonly HttpClient HttpClient;

        private readonly JsonSerializerSettings _serializerSettings;

        protected internal BaseHttpClientService(HttpClient httpClient)
        {
            // Runs the IPrisatix setup from Xamarin's DependencyService on the injected client
            // before the JSON Accept header is added. An implementation must be registered, since
            // DependencyService.Get returns null otherwise and this call would throw.
            var prisatix = Xamarin.Forms.DependencyService.Get<IPrisatix>();
            prisatix.SetupHttpClient(httpClient);

            HttpClient = httpClient;
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // Used only for reading responses: camel-case names, dates converted to local time,
            // nulls skipped and enums read as strings.
            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                NullValueHandling = NullValueHandling.Ignore
            };
            _serializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Static, so one expiry is shared by every service instance; MaxValue means requests are
        /// never blocked until SetTokenExpiration is called.
        /// </summary>
        protected static DateTime _tokenExpiration = DateTime.MaxValue;

        public void SetTokenExpiration(DateTime tokenExpiration)
        {
            _tokenExpiration = tokenExpiration;
        }

        protected bool IsTokenExpired() 
        {
            // Compared with DateTime.UtcNow; DateTime comparison ignores Kind, so the stored value
            // is taken as UTC.
            return DateTime.UtcNow > _tokenExpiration;
        }

        protected async Task<bool> CanConnect(string uri) 
        {
            try
            {
                // A new client without the injected client's setup or Accept header. Any
                // exception, such as no network, is logged and gives false, as does any body other
                // than exactly "pong", whatever the status code.
                var _httpClient = new HttpClient();

                var response = await _httpClient.GetAsync(uri);
                var serialized = await response.Content.ReadAsStringAsync();
                return serialized == "pong";
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        public Task<TResult> GetAsync<TResult>(string uri)
        {
            return SendRequestAsync<TResult>(HttpMethod.Get, uri);
        }

        public Task<TResult> PostAsync<TResult>(string uri, object data)
        {
            return SendRequestAsync<TResult>(HttpMethod.Post, uri, data);
        }

        public Task<TResult> PutAsync<TResult>(string uri, object data)
        {
            return SendRequestAsync<TResult>(HttpMethod.Put, uri, data);
        }

        public Task<TResult> DeleteAsync<TResult>(string uri, object data)
        {
            return SendRequestAsync<TResult>(HttpMethod.Delete, uri, data);
        }

        async Task<TResult> SendRequestAsync<TResult>(HttpMethod method, string requestUrl, object data = null)
        {
            var request = new HttpRequestMessage(method, requestUrl);

            // Bodies are serialized with JsonConvert's default settings, not _serializerSettings;
            // with no data, no content is attached.
            if (data != null)
            {
                var json = JsonConvert.SerializeObject(data);
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            }
            var response = await SendAsync(request);

            // 204 No Content has no content so Response.Deserialize() will fail.
            if (response.StatusCode == HttpStatusCode.NoContent)
            {
                return default;
            }
            return await HandleResponse<TResult>(response);
        }

        protected virtual async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            // The expiry check comes before sending, so an expired token throws without a network
            // call; derived overrides add their headers first and then call this.
            if (IsTokenExpired())
                throw new TokenExpiredException($@"Token expired at: {_tokenExpiration} at current time {DateTime.Now}");

            return await HttpClient.SendAsync(request);
        }

        protected async Task<TResult> HandleResponse<TResult>(HttpResponseMessage response)
        {
            // The body is read before the status check so the error exceptions can carry it as
            // their message. An expired token takes precedence over 401/403, which map to
            // AuthorizationException. Every other failure becomes HttpRequestExceptionEx with its
            // status code, e.g. a 500 gives HttpCode InternalServerError.
            var serialized = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                if (IsTokenExpired())
                {
                    throw new TokenExpiredException($@"Token expired at: {_tokenExpiration} at current time {DateTime.Now} with message: {serialized}");
                }

                if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new AuthorizationException(serialized);
                }

                throw new HttpRequestExceptionEx(response.StatusCode, serialized);
            }

            // Empty body - Do not parse result.
            if (string.IsNullOrEmpty(serialized)) return default;

            var result = JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings);
            return result;
        }

        #region local service configuration
        /// <summary>
        /// Each local-host method creates a new HttpClient with the handler from GetInsecureHandler
        /// and sends directly. This skips SendAsync, so there is no expiry check and no headers
        /// from derived classes or the injected client; responses still go through HandleResponse.
        /// </summary>
        async Task<TResult> SendRequestToLocalHostAsync<TResult>(HttpMethod method, string requestUrl, object data)
        {
            var client = new HttpClient(GetInsecureHandler());

            var request = new HttpRequestMessage(method, requestUrl)
            {
                Content = data != null
                    ? new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8,
                        "application/json")
                    : null
            };
            var response = await client.SendAsync(request);
            return await HandleResponse<TResult>(response);
        }

        public Task<TResult> RequestLocalAsync<TResult>(string uri, object data, HttpMethod method)
        {
            return SendRequestToLocalHostAsync<TResult>(method, uri, data);
        }

        public Task<TResult> GetLocalAsync<TResult>(string uri)
        {
            return SendRequestToLocalHostAsync<TResult>(HttpMethod.Get, uri, null);
        }

        public Task<TResult> PostToLocalHostAsync<TResult, TInput>(string uri, TInput data)
        {
            return SendRequestToLocalHostAsync<TResult, TInput>(HttpMethod.Post, uri, data);
        }

        async Task<TResult> SendRequestToLocalHostAsync<TResult, TInput>(HttpMethod method, string requestUrl, TInput data)
        {
            // Unlike the non-generic variant, this always attaches a body, so null data is sent as
            // the JSON text null.
            var client = new HttpClient(GetInsecureHandler());

            var request = new HttpRequestMessage(method, requestUrl)
            {
                Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json")
            };

            var response = await client.SendAsync(request);

            return await HandleResponse<TResult>(response);
        }

        protected HttpClientHandler GetInsecureHandler()
        {
            var handler = new HttpClientHandler();
            handler.ServerCertificateCustomValidationCallback =
                (HttpRequestMessage message, X509Certificate2 cert, X509Chain chain, SslPolicyErrors errors) =>
                {
                    if (cert.Issuer.Equals("CN=localhost") && message.RequestUri != null && message.RequestUri.IsLoopback)
                        return true;
                    return errors == SslPolicyErrors.None;
                };
            return handler;
        }
        #endregion
    }
}
