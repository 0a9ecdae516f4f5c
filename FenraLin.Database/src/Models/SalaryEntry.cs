/*
 * Stores one salary entry in Realm together with its local sync state. Enum values and times are
 * kept in integer columns behind typed wrapper properties. Every constructor starts from a fresh
 * GUID Id and Pending approval. Clone copies every field except Id, so the copy constructor and
 * MergeEntries produce new, separate entries. The Flag methods queue a sync action, and
 * SetSyncStatus records how that action ended.
 */
using System;
using Realms;
using System.Collections.Generic;
using System.Linq;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Models;
using Newtonsoft.Json;

namespace FenraLin.Database.Models
{
    [Realms.Preserve(AllMembers = true)]
    public class SalaryEntry : RealmObject, IEntry
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string GroupId { get; set; }
        public SalaryType SalaryType { get; set; }
        public string Name { get; set; }
        public DateTimeOffset FromDate { get; set; }
        public DateTimeOffset ToDate { get; set; }
        public float Value { get; set; }

        /// <summary>
        /// Reads the stored int through Enum.IsDefined, so a number that matches no member (for
        /// example 99) returns Undefined instead of an unnamed enum value.
        /// </summary>
        public Models.Enums.ApprovalStatus ApprovalStatus
        {
            get => (Enum.IsDefined(typeof(Models.Enums.ApprovalStatus), _ApprovalStatus)) 
                    ? (Models.Enums.ApprovalStatus)_ApprovalStatus 
                    : Models.Enums.ApprovalStatus.Undefined;
            set => _ApprovalStatus = (int)value;
        }

        [MapTo("ApprovalStatus")]
        private int _ApprovalStatus { get; set; }   

        /// <summary>
        /// Follows the same pattern as ApprovalStatus, but an unknown stored number returns None.
        /// </summary>
        public Models.Enums.SyncAction SyncAction
        {
            get => (Enum.IsDefined(typeof(Models.Enums.SyncAction), _SyncAction)) 
                    ? (Models.Enums.SyncAction)_SyncAction 
                    : Models.Enums.SyncAction.None;
            set => _SyncAction = (int)value;
        }

        [MapTo("SyncAction")]
        public int _SyncAction { get; set; }

        /// <summary>
        /// Also falls back to None when the stored number is not a defined SyncStatus.
        /// </summary>
        public Models.Enums.SyncStatus SyncStatus
        {
            get => (Enum.IsDefined(typeof(Models.Enums.SyncStatus), _SyncStatus)) 
                    ? (Models.Enums.SyncStatus)_SyncStatus 
                    : Models.Enums.SyncStatus.None;
            set => _SyncStatus = (int)value;
        }

        [MapTo("SyncStatus")]
        public int _SyncStatus { get; set; }
        public DateTimeOffset Updated { get; set; }
        public string Remark { get; set; }
        public int? FileInfo {get;set;}
        public int? AttachmentId { get; set; }
        public int SalaryId { get; set; }
        public Project Project { get; set; }
        public string SyncFailureMessage { get; set; }

        #region Constructors
        /// <summary>
        /// Every path through the constructors runs this one first, so each new entry gets its own
        /// GUID and starts as Pending.
        /// </summary>
        [Realms.Preserve]
        public SalaryEntry()
        {
            //Base constructor creates object from deserialized data.
            Id = Guid.NewGuid().ToString();
            ApprovalStatus = Models.Enums.ApprovalStatus.Pending;
        }

        /// <summary>
        /// this() runs before Clone, and Clone does not copy Id, so the copy keeps its freshly
        /// generated GUID.
        /// </summary>
        public SalaryEntry(SalaryEntry from) : this()
        {
            this.Clone(from);
        }

        /// <summary>
        /// A null or empty id keeps the generated GUID, and a null or empty groupId leaves GroupId
        /// unset.
        /// </summary>
        public SalaryEntry(string id, string groupId) : this()
        {
            if (!string.IsNullOrEmpty(id))
                Id = id;
            if (!string.IsNullOrEmpty(groupId))
                GroupId = groupId;
        }
        #endregion

        /// <summary>
        /// Copies every stored value except Id into this instance and returns this instance.
        /// Project is copied as the same reference, not as a new object.
        /// </summary>
        public SalaryEntry Clone(SalaryEntry entry)
        {
            ApprovalStatus = entry.ApprovalStatus;
            SyncAction = entry.SyncAction;
            SyncStatus = entry.SyncStatus;
            SyncFailureMessage = entry.SyncFailureMessage;
            this.SalaryType = entry.SalaryType;
            Value = entry.Value;
            SalaryId = entry.SalaryId;
            FromDate = entry.FromDate;
            ToDate = entry.ToDate;
            ToTime = entry.ToTime;
            FromTime = entry.FromTime;
            Remark = entry.Remark;
            Updated = entry.Updated;
            GroupId = entry.GroupId;
            FileInfo = entry.FileInfo;
            AttachmentId = entry.AttachmentId;
            Name = entry.Name;
            this.Project = entry.Project;
            return this;
        }

        /// <summary>
        /// Each Flag method resets SyncStatus to None and clears the failure message before it sets
        /// the pending action. This way an earlier failure does not carry over onto the new action.
        /// </summary>
        public void FlagForDelete()
        {
            SyncStatus = Database.Models.Enums.SyncStatus.None;
            SyncFailureMessage = "";
            SyncAction = Database.Models.Enums.SyncAction.Delete;
        }

        public void FlagForUpdate()
        {
            SyncStatus = Database.Models.Enums.SyncStatus.None;
            SyncFailureMessage = "";
            SyncAction = Database.Models.Enums.SyncAction.Update;
        }

        public void FlagForCreate()
        {
            SyncStatus = Database.Models.Enums.SyncStatus.None;
            SyncFailureMessage = "";
            SyncAction = Database.Models.Enums.SyncAction.Create;
        }

        /// <summary>
        /// Records the result of a sync attempt. It clears SyncAction, so the entry is no longer
        /// queued.
        /// </summary>
        public void SetSyncStatus(Database.Models.Enums.SyncStatus syncStatus, string errMsg)
        {
            SyncAction = SyncAction.None;
            SyncStatus = syncStatus;
            SyncFailureMessage = errMsg;
        }

        /// <summary>
        /// Kept as ticks in a long column. For example, one hour is stored as 36,000,000,000.
        /// </summary>
        public TimeSpan ToTime
        {
            get => TimeSpan.FromTicks(_ToTime);
            set => _ToTime = value.Ticks;
        }

        [MapTo("ToTime")]
        private long _ToTime { get; set; }

        public TimeSpan FromTime
        {
            get => TimeSpan.FromTicks(_FromTime);
            set => _FromTime = value.Ticks;
        }

        [MapTo("FromTime")]
        private long _FromTime { get; set; }
    
        /// <summary>
        /// A null or empty list returns null, and a single entry is returned as a copy. No input
        /// object is returned as it is.
        /// </summary>
        public static SalaryEntry MergeEntries(List<SalaryEntry> entries)
        {
            switch(entries?.Count() ?? 0)
            {
                case 0:
                    return null;
                case 1:
                    return new SalaryEntry(entries.Single());
                default:
                    // Sorts by FromDate, so the earliest-starting entry gives the start date and
                    // time. The entry last in this order gives ToDate and ToTime, even if another
                    // entry ends later.
                    entries = entries.OrderBy(e => e.FromDate).ToList();
                    // Example: values of 2, 3.5 and 1 merge into one new entry with Value 6.5, a
                    // new Id, and all other fields taken from the first entry.
                    return new SalaryEntry(entries.First())
                    {
                        ToDate = entries.Last().ToDate,
                        ToTime = entries.Last().ToTime,
                        Value = entries.Sum(e => e.Value)
                    };
            }
        }
    }
}
