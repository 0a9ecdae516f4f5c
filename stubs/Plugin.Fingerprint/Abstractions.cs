// Stand-in for Plugin.Fingerprint.Abstractions: the request the app makes and the result it reads.
using System.Threading.Tasks;

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        /// <summary>
        /// Only AuthenticateAsync is declared here; the library's interface also checks
        /// availability and accepts a cancellation token.
        /// </summary>
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        FallbackRequested,
        Failed,
        Canceled,
        Denied,
        NotAvailable
    }

    public class FingerprintAuthenticationResult
    {
        public FingerprintAuthenticationResultStatus Status { get; set; }
    }
}
