// Stand-in for Plugin.Fingerprint (CrossFingerprint): there is no fingerprint sensor here, so each
// authentication is put to the host as one line through StandInHost.Ask and the answered line is the
// sensor's verdict: "yes" succeeds, "no" fails, "cancel" or no answer (null) is cancelled, anything
// else is unknown. With no host hook set the sensor is not available.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class StandInHost
    {
        public static Func<string, Task<string>> Ask { get; set; }
    }

    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new HostFingerprint();

        private class HostFingerprint : IFingerprint
        {
            public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            {
                var ask = StandInHost.Ask;
                if (ask == null)
                {
                    return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable };
                }

                var answer = await ask($"{authRequestConfig.Title}: {authRequestConfig.Reason} (touch the fingerprint sensor: yes, no or cancel)");
                return new FingerprintAuthenticationResult { Status = ToStatus(answer) };
            }

            private static FingerprintAuthenticationResultStatus ToStatus(string answer)
            {
                switch (answer?.Trim().ToLowerInvariant())
                {
                    case null:
                    case "cancel":
                        return FingerprintAuthenticationResultStatus.Canceled;
                    case "yes":
                        return FingerprintAuthenticationResultStatus.Succeeded;
                    case "no":
                        return FingerprintAuthenticationResultStatus.Failed;
                    default:
                        return FingerprintAuthenticationResultStatus.Unknown;
                }
            }
        }
    }
}
