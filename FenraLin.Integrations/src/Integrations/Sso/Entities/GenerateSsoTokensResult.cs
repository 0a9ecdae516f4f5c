/*
 * Access and refresh tokens from a successful SSO token request, with a status.
 */
using FenraLin.Integrations.Sso.Enums;

namespace FenraLin.Integrations.Sso.Entities
{
    public class GenerateSsoTokensResult
    {
        public string AuthToken { get; set; }
        public string RefreshToken { get; set; }
        public SsoStatusCodes Status { get; set; }
    }
}
