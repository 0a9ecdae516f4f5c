/*
 * Exposes two fixed credential sets as static properties; each read builds a new Credentials
 * object, so changes to one never affect later reads.
 */
namespace FenraLin.Services
{
    public class CredentialsLookup
    {
        /// <summary>
        /// This set leaves RefreshToken null.
        /// </summary>
        internal static Credentials Reviewer { get => new Credentials
        {
            Cvr = "12345678",
            User = "reviewer@example.com"
        };
}
        internal static Credentials Tester
        {
            get => new Credentials
            {
                Cvr = "12345678",
                User = "storetest_user",
                RefreshToken = "<REFRESH_TOKEN>"

            };
        }

        internal class Credentials
        {
            public string Cvr;
            public string User;
            public string RefreshToken;
        }
    }
}
