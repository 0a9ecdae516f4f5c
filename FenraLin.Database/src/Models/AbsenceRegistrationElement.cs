using FenraLin.Database.Models.Enums;
using Newtonsoft.Json;
using System;

namespace FenraLin.Database.Models
{
    /// <summary>
    /// Only members marked with JsonProperty are serialized, so Id and the private Realm backing
    /// fields never reach the backend JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AbsenceRegistrationElement : Realms.RealmObject

    {
        /// <summary>
        /// Unique Guid
        /// </summary>
        [Realms.PrimaryKey]
        public string Id { get; set; }
        /// <summary>
        /// The backend identifier is kept apart from Id, the local primary key generated on this
        /// device.
        /// </summary>
        [JsonProperty("id")]
        public string MleID { get; set; }

        [JsonProperty("groupId")]
        public string GroupId { get; set; }

        [JsonProperty("employeeId")]
        public long EmployeeId { get; set; }

        [JsonProperty("employerId")]
        public long EmployerId { get; set; }

        [JsonProperty("serviceAgencyId")]
        public long ServiceAgencyId { get; set; }

        [JsonProperty("absenceTypeCode")]
        public int AbsenceTypeCode { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("duration")]
        public double? Duration { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("amount")]
        public double? Amount { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("endDate")]
        public DateTimeOffset? EndDate { get; set; }

        /// <summary>
        /// Dates keep their offset as DateTimeOffset, so the same instant can arrive with different
        /// offsets.
        /// </summary>
        [JsonProperty("startDate")]
        public DateTimeOffset? StartDate { get; set; }

        /// <summary>
        /// Integration with Realm
        /// </summary>
        [Realms.MapTo("ApprovalStatus")]
        private int? _ApprovalStatus { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("approvalStatus")]
        [Realms.MapTo("ApproveStatusMle")]
        private int? _MleApprovalStatus => (int?)ApprovalStatusConverter.ToMLE(ApprovalStatus);


        [JsonProperty("markForDeletion")]
        public DateTimeOffset? MarkForDeletion { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("processedDate")]
        public DateTimeOffset? ProcessedDate { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("processedBatchNo")]
        public int ProcessedBatchNo { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("updatedDate")]
        public DateTimeOffset? UpdatedDate { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("auditTrail")]
        public DateTimeOffset? AuditTrail { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("lastUpdated")]
        public DateTimeOffset? LastUpdated { get; set; }

        /// <summary>
        /// Integration with Realm
        /// </summary>
        [Realms.MapTo("ToTime")]
        private long? _ToTime { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("endTime")]
        [Realms.Ignored]
        public TimeSpan? ToTime 
        {
            // Realm stores the time as a tick count; for example 08:30 is kept as 306000000000
            // ticks.
            get => _ToTime.HasValue ? TimeSpan.FromTicks(_ToTime.Value) : (TimeSpan?)null;
            set => _ToTime = value?.Ticks;
        }  


        /// <summary>
        /// Integration with Realm
        /// </summary>
        [Realms.MapTo("FromTime")]
        private long? _FromTime { get; set; }

        /// <summary>
        /// Integration with Model/MLE
        /// </summary>
        [JsonProperty("startTime")]
        [Realms.Ignored]
        public TimeSpan? FromTime
        {
            // A null tick value maps back to a null TimeSpan, so an unset start time stays unset
            // after a round trip.
            get => _FromTime.HasValue ? TimeSpan.FromTicks(_FromTime.Value) : (TimeSpan?)null;
            set => _FromTime = value?.Ticks;
        }

        public AbsenceRegistrationElement()
        {
            // Id is assigned a fresh Guid in the constructor so every new instance has a primary
            // key before Realm stores it.
            this.Id = Guid.NewGuid().ToString(); // must be in the constructor - check: https://www.mongodb.com/community/forums/t/garbage-collector-crashes-while-deleting-db/8697
        }

        /// <summary>
        /// Item approval status (Realm use only)
        /// </summary>
        public ApprovalStatus ApprovalStatus
        {
            // A stored value that is null or not a defined ApprovalStatus member reads back as
            // Undefined instead of an out-of-range enum.
            get =>
                _ApprovalStatus.HasValue && Enum.IsDefined(typeof(ApprovalStatus), _ApprovalStatus.Value)
                    ? (ApprovalStatus)_ApprovalStatus.Value
                    : ApprovalStatus.Undefined;
            // Setting always stores a non-null value, so only records never assigned a status keep
            // a null backing field.
            set => _ApprovalStatus = (int)value;
        }
    }
}
