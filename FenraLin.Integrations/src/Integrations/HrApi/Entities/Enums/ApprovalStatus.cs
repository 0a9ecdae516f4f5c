/*
 * Approval states without explicit numbers, so they run 0 to 3.
 */
namespace FenraLin.Integrations.HrApi.Entities.Enums
{
    public enum ApprovalStatus
    {
        Pending,
        Approved,
        Rejected,
        Processed,
    }
}
