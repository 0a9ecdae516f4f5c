/*
 * End-user record returned by the end_users API and used by WootricService for lookups, creation
 * and eligibility checks. The nested Survey, LastResponse and Settings types map nested JSON
 * objects. properties is a free-form map, so any custom key binds without a matching C# member.
 */
using System;
using System.Collections.Generic;

namespace FenraLin.Integrations.Wootric.Entities
{
    public class EndUser
    {
        public int id { get;  set; }
        public DateTime created_at { get;  set; }
        public DateTime updated_at { get;  set; }
        public string email { get;  set; }
        public DateTime last_surveyed { get;  set; }
        /// <summary>
        /// This is an int here, while CreatedEndUser types the same field as DateTime, so the two
        /// classes accept different JSON for it.
        /// </summary>
        public int external_created_at { get;  set; }
        public DateTime last_seen_at { get;  set; }
        public LastResponse last_response { get;  set; }
        public Dictionary<string, object> properties { get;  set; }
        public string phone_number { get;  set; }
        public string external_id { get;  set; }
        /// <summary>
        /// Inside EndUser the name Settings resolves to the nested class below, not to the
        /// eligibility Settings in the same namespace.
        /// </summary>
        public Settings settings { get;  set; }
        public class Survey
        {
            public string channel { get; set; }
        }

        public class LastResponse
        {
            public int id { get; set; }
            public int score { get; set; }
            public string text { get; set; }
            public Survey survey { get; set; }
        }

        public class Settings
        {
            public bool email_nps { get; set; }
            public bool mobile_nps { get; set; }
            public bool web_nps { get; set; }
            /// <summary>
            /// Nullable, so an absent or null value stays distinct from false.
            /// </summary>
            public bool? force_mobile_survey { get; set; }
            public bool? force_web_survey { get; set; }
            public bool? surveys_disabled_by_end_user { get; set; }
        }
    }
}
