/*
 * Login fields posted as the first step of the two-factor SSO sign-in.
 */
namespace FenraLin.Integrations.Sso.Entities
{
    public class Credentials
    {
        public string Cvr;
        public string Username;
        public string Password;
        public string SmsOrEmail;
    }
}
