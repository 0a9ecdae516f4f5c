using FenraLin.Database.Models.Enums;

namespace FenraLin.Database.Utils
{
    public static class ApprovalStatusExtensions
    {
        /// <summary>
        /// ApprovalStatusConverter.ToInternal as an extension of the server's status.
        /// </summary>
        public static ApprovalStatus ToInternal(this ApproveStatusMle approvalMle, bool isProcessed)
        {
            return ApprovalStatusConverter.ToInternal(approvalMle, isProcessed);
        }
    }
}
