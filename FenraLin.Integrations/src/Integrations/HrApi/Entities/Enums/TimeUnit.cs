/*
 * Time units, where Unknown is 0, the default for an unset value.
 */
namespace FenraLin.Integrations.HrApi.Entities.Enums
{
    public enum TimeUnit
    {
        Unknown,
        Hour,
        Day
    }
}
