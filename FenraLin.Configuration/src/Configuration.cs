/*
 * Holds the program's service URLs as settable strings that Json.NET fills through the
 * parameterless constructor; any property missing from the JSON stays null.
 */
using Newtonsoft.Json;

namespace FenraLin.Configuration
{
    public class Configuration : IConfiguration
    {
        [JsonConstructor]
        public Configuration()
        {
        }
        public string AbsenceUrl { get; set; }
        public string AbsenceBGUrl { get; set; }
        public string HrApiBaseUrl { get; set; }
        /// <summary>
        /// This and AbsenceServiceBgBaseUrl are not on IConfiguration, so code holding only the
        /// interface cannot read them.
        /// </summary>
        public string AbsenceServiceBaseUrl { get; set; }
        public string HrApiBgBaseUrl { get; set; }
        public string AbsenceServiceBgBaseUrl { get; set; }
        public string SsoBaseUrl { get; set; }
        public string LocalUrl { get; set; }
        public string WootricUrl { get; set; }
        public string WootricEligibilityUrl { get; set; }
        public string MapBoxUrl { get; set; }
    }
}
