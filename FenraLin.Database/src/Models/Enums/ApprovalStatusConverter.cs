/*
 * Translates approval statuses between the ApproveStatusMle enum and the internal ApprovalStatus
 * enum in both directions. The mapping is lossy: Deleted and Unknown both become Undefined, so a
 * Deleted value turns into Unknown after a round trip.
 */
using System;

namespace FenraLin.Database.Models.Enums
{
    public class ApprovalStatusConverter
    {
        /// <summary>
        /// The isProcessed flag only matters for Approved, which becomes Processed when it is true;
        /// Transfered and any unlisted value throw ArgumentOutOfRangeException.
        /// </summary>
        public static ApprovalStatus ToInternal(ApproveStatusMle approvalMLE, bool isProcessed)
        {
            return approvalMLE switch
            {
                ApproveStatusMle.Unknown   => ApprovalStatus.Undefined,
                ApproveStatusMle.Pending   => ApprovalStatus.Pending,
                ApproveStatusMle.Approved  => isProcessed ? ApprovalStatus.Processed : ApprovalStatus.Approved,
                ApproveStatusMle.Rejected  => ApprovalStatus.Rejected,
                ApproveStatusMle.Processed => ApprovalStatus.Processed,
                ApproveStatusMle.Deleted   => ApprovalStatus.Undefined,
                ApproveStatusMle.Transfered => throw new ArgumentOutOfRangeException(nameof(approvalMLE),
                                                                                     approvalMLE,
                                                                                     null),
                _ => throw new ArgumentOutOfRangeException(nameof(approvalMLE), approvalMLE, null)
            };
        }

        /// <summary>
        /// Each listed internal value maps to the external value of the same name, except
        /// Undefined, which becomes Unknown; any other value throws.
        /// </summary>
        public static ApproveStatusMle ToMLE(ApprovalStatus approval)
        {
            return approval switch
            {
                ApprovalStatus.Undefined => ApproveStatusMle.Unknown,
                ApprovalStatus.Approved  => ApproveStatusMle.Approved,
                ApprovalStatus.Pending   => ApproveStatusMle.Pending,
                ApprovalStatus.Rejected  => ApproveStatusMle.Rejected,
                ApprovalStatus.Processed => ApproveStatusMle.Processed,
                _                        => throw new ArgumentOutOfRangeException(nameof(approval), approval, null)
            };
        }
    }
}
