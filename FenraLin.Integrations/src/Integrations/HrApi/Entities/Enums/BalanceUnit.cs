/*
 * Units a balance is measured in: Days (0) or Hours (1).
 */
namespace FenraLin.Integrations.HrApi.Entities.Enums
{
    public enum BalanceUnit
    {
        Days,
        Hours
    }
}
