/*
 * Holds one employee absence record that is stored in Realm and sent as JSON; with opt-in
 * serialization, only members marked JsonProperty are written or read. Enum values are kept as int
 * backing fields mapped to plain column names, and typed properties read them back, falling back
 * to a default when the stored number is not a defined value. Each constructor first takes a fresh
 * GUID key, then may overwrite it or copy data in through Clone. The FlagFor methods set which
 * sync action is pending, and SetSyncStatus clears that action and records the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenraLin.Database.Models.Enums;
using Newtonsoft.Json;
using Realms;
using Xamarin.Forms.Internals;
using PreserveAttribute = Realms.PreserveAttribute;

namespace FenraLin.Database.Models.Absence
{
    [JsonObject(MemberSerialization.OptIn), Preserve(AllMembers = true)]
    public partial class EmployeeAbsenceEntry : RealmObject, IEntry
    {
        /// <summary>
        /// Local Realm key. It is not serialized, because it has no JsonProperty; the JSON "id"
        /// value goes to MleID instead.
        /// </summary>
        [PrimaryKey]
        [WovenPropertyAttribute]
        public string Id { get; set; }
        [WovenPropertyAttribute]
        public EmployeeAbsenceType AbsenceType { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("id")]
        public string MleID { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("groupId")]
        public string GroupId { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("serviceAgencyId")]
        public int? ServiceAgencyId { get; set; }
        [WovenPropertyAttribute]
        public int? ProjectId { get; set; }
        /// <summary>
        /// A derived value with no Realm column; a null ProjectId gives an empty string, and
        /// ProjectId 42 gives "42".
        /// </summary>
        [JsonProperty("projectId")]
        public string MleProjectId => ProjectId.HasValue ? ProjectId.ToString() : "";
        /// <summary>
        /// A getter-only list that Realm manages; Clone replaces its contents rather than the list
        /// itself.
        /// </summary>
        [WovenPropertyAttribute]
        [JsonProperty("absenceRegistrations")]
        public IList<AbsenceRegistrationElement> Elements { get; }
        [WovenPropertyAttribute]
        [JsonProperty("endDate")]
        public DateTimeOffset? EndDate { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("startDate")]
        public DateTimeOffset? StartDate { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("iCalEventId")]
        public string ICalEventId { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("disapprovalComment")]
        public string RejectionComment { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("calenderCode")]
        public int? CalendarCode { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("updatedDate")]
        public DateTimeOffset? UpdatedDate { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }
        [WovenPropertyAttribute]
        [JsonProperty("lastUpdated")]
        public DateTimeOffset? LastUpdated { get; set; }

        [WovenPropertyAttribute]
        [JsonProperty("amount")]
        public double? Amount { get; set; }
        [WovenPropertyAttribute]
        public Project Project { get; set; } = null;

        /// <summary>
        /// Stored under the column name "Group" and read through the Group property, which checks
        /// the value is defined.
        /// </summary>
        [MapTo("Group"), WovenPropertyAttribute]
        public int _Group { get; set; }
        [WovenPropertyAttribute]
        public string FirstName { get; set; }
        [WovenPropertyAttribute]
        public string LastName { get; set; }
        [WovenPropertyAttribute]
        public string Initials { get; set; }

        [MapTo("SyncAction"), WovenPropertyAttribute]
        public int _SyncAction { get; set; }
        [MapTo("SyncStatus"), WovenPropertyAttribute]
        public int _SyncStatus { get; set; }
        [WovenPropertyAttribute]
        public string SyncFailureMessage { get; set; }

        [Preserve]
        public EmployeeAbsenceEntry()
        {
            // Every constructor chains to this one, so each instance starts with a unique key
            // before any overload replaces it.
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Copies the data fields into this instance but not Id, Project or the sync fields, so the
        /// target keeps its own key and pending sync state.
        /// </summary>
        public EmployeeAbsenceEntry Clone(EmployeeAbsenceEntry data)
        {
            this.MleID = data.MleID;
            this.GroupId = data.GroupId;
            this.ServiceAgencyId = data.ServiceAgencyId;
            this.StartDate = data.StartDate;
            this.EndDate = data.EndDate;
            this.ICalEventId = data.ICalEventId;
            this.Comment = data.Comment;
            this.RejectionComment = data.RejectionComment;
            this.ProjectId = data.ProjectId;
            this.CalendarCode = data.CalendarCode;
            this.UpdatedDate = data.UpdatedDate;
            this.UpdatedBy = data.UpdatedBy;
            this.LastUpdated = data.LastUpdated;
            this.Amount = data.Amount;
            this.Group = data.Group;
            this.FirstName = data.FirstName;
            this.LastName = data.LastName;
            this.Initials = data.Initials;
            this.AbsenceType = data.AbsenceType;
            // Clearing first makes the elements a replacement; without it, cloning twice would
            // append the source elements a second time.
            this.Elements.Clear();
            foreach (var element in data.Elements)
            {
                Elements.Add(element);
            }
            return this;
        }

        public AbsenceGroup Group
        {
            // A stored value that no AbsenceGroup member defines, such as 99, reads as Undefined
            // instead of an unnamed enum value.
            get => Enum.IsDefined(typeof(AbsenceGroup), _Group) ? (AbsenceGroup)_Group : AbsenceGroup.Undefined;
            set => _Group = (int)value;
        }

        public EmployeeAbsenceEntry(string id, string groupId) : this()
        {
            // A null or empty id keeps the GUID set by the parameterless constructor; groupId is
            // set only when given.
            if (!string.IsNullOrEmpty(id))
                Id = id;
            if (!string.IsNullOrEmpty(groupId))
                GroupId = groupId;
        }

        public EmployeeAbsenceEntry(EmployeeAbsenceEntry from) : this()
        {
            // With a null source, the result is an empty entry that holds only its new GUID.
            if (from != null)
            {
                Clone(from);
            }
        }

        public void ChangeApprovalStatus(ApprovalStatus status)
        {
            // Sets the same status on every registration element in the list.
            Elements.ForEach(element => element.ApprovalStatus = status);
        }

        public SyncAction SyncAction
        {
            // An undefined stored number reads as SyncAction.None, which is the state that
            // SetSyncStatus leaves behind.
            get => Enum.IsDefined(typeof(SyncAction), _SyncAction) ? (SyncAction)_SyncAction : SyncAction.None;
            set => _SyncAction = (int)value;
        }
        public SyncStatus SyncStatus
        {
            get => Enum.IsDefined(typeof(SyncStatus), _SyncStatus) ? (SyncStatus)_SyncStatus : SyncStatus.None;
            set => _SyncStatus = (int)value;
        }
        /// <summary>
        /// Each FlagFor method resets the status and message before it sets the action, so an old
        /// failure does not stay beside a new pending action.
        /// </summary>
        public void FlagForDelete()
        {
            SyncStatus = SyncStatus.None;
            SyncFailureMessage = "";
            SyncAction = SyncAction.Delete;
        }
        public void FlagForUpdate()
        {
            SyncStatus = SyncStatus.None;
            SyncFailureMessage = "";
            SyncAction = SyncAction.Update;
        }
        public void FlagForCreate()
        {
            SyncStatus = SyncStatus.None;
            SyncFailureMessage = "";
            SyncAction = SyncAction.Create;
        }
        public void SetSyncStatus(SyncStatus syncStatus, string errMsg)
        {
            // no need to sync anymore, there is a message
            SyncAction = SyncAction.None;
            // The outcome and message are stored together, and the action is set to None above, so
            // the entry is no longer pending.
            SyncStatus = syncStatus;
            SyncFailureMessage = errMsg;
        }
    }
}
