/*
 * Survey channel settings for one end user, with snake_case names that match the JSON keys
 * directly.
 */
namespace FenraLin.Integrations.Wootric
{
    public class EndUserSettings
    {
        public int id { get; set; }
        public int end_user_id { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public bool email_nps { get; set; }
        public bool mobile_nps { get; set; }
    }
}
