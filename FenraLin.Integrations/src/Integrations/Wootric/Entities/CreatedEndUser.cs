/*
 * End-user record whose lower snake_case names bind to JSON keys without attributes. Absent
 * timestamps stay at default(DateTime). The members typed object accept whatever JSON value
 * arrives, including null, without fixing a type, so callers must inspect the runtime type before
 * use.
 */
using System;

namespace FenraLin.Integrations.Wootric.Entities
{
    public class CreatedEndUser
    {
        public int id { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        public string email { get; set; }
        public DateTime last_surveyed { get; set; }
        public DateTime external_created_at { get; set; }
        public DateTime last_seen_at { get; set; }
        public int account_id { get; set; }
        public object phone_number { get; set; }
        public object external_id { get; set; }
        public object last_response_id { get; set; }
        public object last_decline_id { get; set; }
        public object last_survey_id { get; set; }
        public object last_response_date { get; set; }
        public object last_decline_date { get; set; }
        public object last_survey_date { get; set; }
    }
}
