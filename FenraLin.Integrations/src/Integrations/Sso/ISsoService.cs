/*
 * Contract for single sign-on: check credentials, exchange a token plus pin code for tokens, and
 * get new tokens from a token.
 */
using System.Threading.Tasks;
using FenraLin.Integrations.Sso.Entities;

namespace FenraLin.Integrations.Sso
{
    public interface ISsoService
    {
        Task<ValidateCredentialsResult> ValidateCredentials(string cvr, string username, string password);
        Task<GenerateSsoTokensResult> GenerateSsoTokens(string token, string pinCode);
        Task<GenerateSsoTokensResult> GetNewTokensFromRefresh(string token);
    }
}
