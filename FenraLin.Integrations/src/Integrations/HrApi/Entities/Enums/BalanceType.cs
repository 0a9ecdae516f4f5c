/*
 * Kinds of balance, with implicit values running 0 to 4.
 */
namespace FenraLin.Integrations.HrApi.Entities.Enums
{
    public enum BalanceType
    {
        Holiday,
        CareDays,
        SickDays,
        Hourbank,
        Flex
    }
}
