/*
 * Object graph for the eligibility response read by WootricService.UserIsEligibleForSurvey.
 * EligibilitySettings is the root: eligible is the only value that method reads, details gives the
 * reason, and settings holds survey timing, localized texts and thank-you link options. Property
 * names are lower snake_case so they bind directly to JSON keys, and each nested class maps one
 * nested JSON object. Fields absent from the response keep their defaults: null for strings and
 * classes, false for bools and 0 for ints.
 */
namespace FenraLin.Integrations.Wootric.Entities
{
    /// <summary>
    /// Reason for the eligibility result, given as a code and a why text.
    /// </summary>
    public class Details
    {
        public string code { get; set; }
        public string why { get; set; }
    }

    /// <summary>
    /// End labels shown with nps_question in LocalizedTexts.
    /// </summary>
    public class Anchors
    {
        public string likely { get; set; }
        public string not_likely { get; set; }
    }

    /// <summary>
    /// Seven labels, one per point from very_difficult to very_easy, shown with ces_question.
    /// </summary>
    public class CesAnchors
    {
        public string very_difficult { get; set; }
        public string difficult { get; set; }
        public string somewhat_difficult { get; set; }
        public string neutral { get; set; }
        public string somewhat_easy { get; set; }
        public string easy { get; set; }
        public string very_easy { get; set; }
    }

    /// <summary>
    /// Five labels, from very_unsatisfied to very_satisfied, shown with csat_question.
    /// </summary>
    public class CsatAnchors
    {
        public string very_unsatisfied { get; set; }
        public string unsatisfied { get; set; }
        public string neutral { get; set; }
        public string satisfied { get; set; }
        public string very_satisfied { get; set; }
    }

    public class SocialShare
    {
        public string question { get; set; }
        public string decline { get; set; }
    }

    public class Unsubscribe
    {
        public string title { get; set; }
        public string message { get; set; }
    }

    public class Email
    {
        public string already_answered { get; set; }
    }

    /// <summary>
    /// All survey strings in one object; nested types group the anchor labels and the social share,
    /// unsubscribe and email texts.
    /// </summary>
    public class LocalizedTexts
    {
        public string nps_question { get; set; }
        public Anchors anchors { get; set; }
        public string ces_question { get; set; }
        public CesAnchors ces_anchors { get; set; }
        public string csat_question { get; set; }
        public CsatAnchors csat_anchors { get; set; }
        public string followup_question { get; set; }
        public string followup_placeholder { get; set; }
        public string final_thank_you { get; set; }
        public string send { get; set; }
        public string dismiss { get; set; }
        public SocialShare social_share { get; set; }
        public string dir { get; set; }
        public string edit_score { get; set; }
        public Unsubscribe unsubscribe { get; set; }
        public string opt_out { get; set; }
        public string opt_out_button { get; set; }
        public string ask_permission_to_share_feedback { get; set; }
        public string score_message { get; set; }
        public string and { get; set; }
        public Email email { get; set; }
    }

    /// <summary>
    /// Three flags that choose which answer fields are appended to the thank-you link URL.
    /// </summary>
    public class ThankYouLinkUrlSettings
    {
        public bool add_email_param_to_url { get; set; }
        public bool add_score_param_to_url { get; set; }
        public bool add_comment_param_to_url { get; set; }
    }

    /// <summary>
    /// Same three flags as ThankYouLinkUrlSettings. The detractor, passive and promoter classes are
    /// identical in shape but are separate types, so a change to one does not reach the others.
    /// </summary>
    public class DetractorThankYouLinkUrlSettings
    {
        public bool add_email_param_to_url { get; set; }
        public bool add_score_param_to_url { get; set; }
        public bool add_comment_param_to_url { get; set; }
    }

    public class PassiveThankYouLinkUrlSettings
    {
        public bool add_email_param_to_url { get; set; }
        public bool add_score_param_to_url { get; set; }
        public bool add_comment_param_to_url { get; set; }
    }

    public class PromoterThankYouLinkUrlSettings
    {
        public bool add_email_param_to_url { get; set; }
        public bool add_score_param_to_url { get; set; }
        public bool add_comment_param_to_url { get; set; }
    }

    /// <summary>
    /// Holds one set of link flags per respondent group; ThankYouLinks keeps it beside the general
    /// set.
    /// </summary>
    public class ThankYouLinkUrlSettingsList
    {
        public DetractorThankYouLinkUrlSettings detractor_thank_you_link_url_settings { get; set; }
        public PassiveThankYouLinkUrlSettings passive_thank_you_link_url_settings { get; set; }
        public PromoterThankYouLinkUrlSettings promoter_thank_you_link_url_settings { get; set; }
    }

    public class ThankYouLinks
    {
        public ThankYouLinkUrlSettings thank_you_link_url_settings { get; set; }
        public ThankYouLinkUrlSettingsList thank_you_link_url_settings_list { get; set; }
    }

    public class CustomThankYou
    {
        public ThankYouLinks thank_you_links { get; set; }
    }

    public class Social
    {
        public bool facebook_enabled { get; set; }
        public bool twitter_enabled { get; set; }
    }

    public class SurveyTemplate
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class SamplingGroup
    {
        public bool belongs_to_sampling_group { get; set; }
    }

    /// <summary>
    /// Survey settings for the user being checked. This is a different type from EndUser.Settings,
    /// which is nested inside EndUser and holds channel flags.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// The throttle, first_survey and time_delay values are plain ints with no unit attached in
        /// this type.
        /// </summary>
        public int first_survey { get; set; }
        public int resurvey_throttle { get; set; }
        public int decline_resurvey_throttle { get; set; }
        public LocalizedTexts localized_texts { get; set; }
        public CustomThankYou custom_thank_you { get; set; }
        public int time_delay { get; set; }
        public Social social { get; set; }
        public string survey_type { get; set; }
        public bool show_opt_out { get; set; }
        public bool ask_permission_to_share_feedback { get; set; }
        public bool first_screen_enabled { get; set; }
        public bool second_screen_enabled { get; set; }
        public SurveyTemplate survey_template { get; set; }
        public bool custom_first_question_enabled { get; set; }
        public bool custom_anchors_enabled { get; set; }
        public int account_id { get; set; }
        public int end_user_id { get; set; }
        public string end_user_email { get; set; }
        public bool powered_by { get; set; }
        public string account_token { get; set; }
        public SamplingGroup sampling_group { get; set; }
    }

    /// <summary>
    /// Root type for the eligible.json response; only eligible is returned to callers of
    /// UserIsEligibleForSurvey.
    /// </summary>
    public class EligibilitySettings
    {
        public bool eligible { get; set; }
        public Details details { get; set; }
        public Settings settings { get; set; }
    }
}
