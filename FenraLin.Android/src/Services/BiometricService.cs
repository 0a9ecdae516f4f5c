/*
 * Runs a fingerprint or face check through the Plugin.Fingerprint API, with prompt texts from the
 * translation provider, and reduces the plugin's status to the app's three-valued BiometricResult.
 */
using System;
using System.Threading.Tasks;
using FenraLin.Interfaces;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace FenraLin.Services
{
    public class BiometricService: IBiometricService
    {
        private readonly ITranslationProvider _provider;

        public BiometricService(ITranslationProvider provider)
        {
            _provider = provider;
        }

        public async Task<BiometricResult> Authenticate()
        {
            // Each prompt text is looked up by its token, with a Danish string passed alongside
            // it.
            var request = new AuthenticationRequestConfiguration(
                _provider.TokenToText("SecurityCheck.Biometric", "Biometrisk sikkerhedscheck"),
                _provider.TokenToText("SecurityCheck.Information", "Brug et fingeraftryk eller dit ansigt til at authentikere"));

            var result = await CrossFingerprint.Current.AuthenticateAsync(request);
            switch (result.Status)
            {
                case FingerprintAuthenticationResultStatus.Succeeded:
                    return BiometricResult.Success;

                case FingerprintAuthenticationResultStatus.Failed:
                    return BiometricResult.Failed;

                // A fallback request, cancellation or denial all become Cancel rather than Failed,
                // so the caller can tell a failed check from one that was abandoned.
                case FingerprintAuthenticationResultStatus.FallbackRequested:
                case FingerprintAuthenticationResultStatus.Canceled:
                case FingerprintAuthenticationResultStatus.Denied:
                    return BiometricResult.Cancel;

                default:
                    break;
            }

            // Any status not listed above ends here and counts as Failed.
            return BiometricResult.Failed;
        }
    }
}
