/*
 * Plain holder for token claims whose property names keep the claim keys' snake_case. nbf, exp,
 * iss and aud match the JWT registered claims, where nbf and exp are Unix seconds that
 * DateHelpers.ToDateTime can convert.
 */
namespace FenraLin.Models
{
    public class Token
    {
        public string sso_id { get; set; }
        public string cvr { get; set; }
        public string given_name { get; set; }
        public string family_name { get; set; }
        public string email { get; set; }
        public string user_name { get; set; }
        public string mobile { get; set; }
        public string login_strength { get; set; }
        public int nbf { get; set; }
        public int exp { get; set; }
        public string iss { get; set; }
        public string aud { get; set; }
    }
}
