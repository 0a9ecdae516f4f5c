using System.Collections.Generic;

namespace FenraLin.Database.Models.Enums
{
    /// <summary>
    /// Gathers all possible <see cref="ApprovalStatus" /> values in one place.
    /// </summary>
    public static class AllApprovalStatuses
    {
        /// <summary>
        /// Yields a fixed order, with Approved before Undefined. A new ApprovalStatus member must
        /// be added here by hand.
        /// </summary>
        public static IEnumerable<ApprovalStatus> Get()
        {
            yield return ApprovalStatus.Approved;
            yield return ApprovalStatus.Undefined;
            yield return ApprovalStatus.Pending;
            yield return ApprovalStatus.Rejected;
            yield return ApprovalStatus.Processed;
        }
    }
}
