/*
 * Exposes the URL settings through an interface; Configuration implements it and adds two
 * absence-service URLs not listed here, and every property is settable.
 */
namespace FenraLin.Configuration
{
    public interface IConfiguration
    {
        string HrApiBaseUrl { get; set; }
        string HrApiBgBaseUrl { get; set; }
        string AbsenceUrl { get; set; }
        string AbsenceBGUrl { get; set; }
        string SsoBaseUrl { get; set; }
        string LocalUrl { get; set; }
        string WootricUrl { get; set; }
        string WootricEligibilityUrl { get; set; }
        string MapBoxUrl { get; set; }
    }
}
