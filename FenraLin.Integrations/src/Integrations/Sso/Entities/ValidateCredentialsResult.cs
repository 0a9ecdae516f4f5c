/*
 * Result of the credential check: a status and the token that GenerateSsoTokens needs.
 */
using FenraLin.Integrations.Sso.Enums;

namespace FenraLin.Integrations.Sso.Entities
{
    public class ValidateCredentialsResult
    {
        public SsoStatusCodes Status { get; set; }
        public string Token { get; set; }
    }
}
