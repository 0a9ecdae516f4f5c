/*
 * Models an absence entry persisted in Realm, storing times as tick counts and enums as raw ints
 * behind typed wrappers. The Flag methods queue a sync action, and SetSyncStatus clears it and
 * records the outcome. Copy constructors reuse Clone, and MergeEntries folds several entries into
 * one new spanning entry.
 */
using FenraLin.Database.Models.Enums;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenraLin.Database.Models
{
    public class VacationEntry : RealmObject, IEntry
    {
        [PrimaryKey] [Preserve] public string Id { get; set; }
        [Preserve] public string GroupId { get; set; }
        [Preserve] public Database.Models.AbsenceType AbsenceType { get; set; }
        [Preserve] public DateTimeOffset FromDate { get; set; }
        [Preserve] public DateTimeOffset ToDate { get; set; }
        public TimeSpan ToTime
        {
            get => TimeSpan.FromTicks(_ToTime);
            set => _ToTime = value.Ticks;
        }
        /// <summary>
        /// The column named ToTime holds TimeSpan ticks; for example, 08:30 is stored as
        /// 306000000000.
        /// </summary>
        [Preserve] [MapTo("ToTime")] private long _ToTime { get; set; }
        public TimeSpan FromTime
        {
            get => TimeSpan.FromTicks(_FromTime);
            set => _FromTime = value.Ticks;
        }
        [Preserve] [MapTo("FromTime")] private long _FromTime { get; set; }
        [Preserve] [MapTo("ResourceType")] private int _ResourceType { get; set; }
        public ResourceType ResourceType
        {
            // Unknown ints read as Undefined here, while SyncAction and SyncStatus below fall back
            // to None instead.
            get => Enum.IsDefined(typeof(ResourceType), _ResourceType) ? (ResourceType)_ResourceType : ResourceType.Undefined;
            set => _ResourceType = (int) value;
        }
        [Preserve] public float TimeValue { get; set; }
        [Preserve] [MapTo("ApprovalStatus")] private int _ApprovalStatus { get; set; }
        public ApprovalStatus ApprovalStatus
        {
            get => Enum.IsDefined(typeof(ApprovalStatus), _ApprovalStatus) ? (ApprovalStatus)_ApprovalStatus : ApprovalStatus.Undefined;
            set => _ApprovalStatus = (int) value;
        }
        [Preserve] [MapTo("SyncAction")] public int _SyncAction { get; set; }
        public SyncAction SyncAction 
        { 
            get => Enum.IsDefined(typeof(SyncAction), _SyncAction) ? (SyncAction)_SyncAction : SyncAction.None;
            set => _SyncAction = (int)value;
        }
        [Preserve] [MapTo("SyncStatus")] public int _SyncStatus { get; set; }
        public SyncStatus SyncStatus
        {
            get => Enum.IsDefined(typeof(SyncStatus), _SyncStatus) ? (SyncStatus)_SyncStatus : SyncStatus.None;
            set => _SyncStatus = (int)value;
        }
        [Preserve]
        public string SyncFailureMessage { get; set; }
        [Preserve] public DateTimeOffset Updated { get; set; }
        [Preserve] public string Remark { get; set; }
        [Preserve] public Project Project { get; set; }

        [Preserve]
        public VacationEntry()
        {
            Id = Guid.NewGuid().ToString();
            // Every new entry, including copies and merges, starts Pending until Clone overwrites
            // it with the source's status.
            ApprovalStatus = ApprovalStatus.Pending;
        }

        public VacationEntry(VacationEntry from) : this()
        {
            // The Guid from this() is kept, so the copy gets a new Id but the source's GroupId.
            Clone(from);
        }

        public VacationEntry(string id, string groupId) :this() 
        {
            // Null or empty arguments leave the generated Guid Id and a null GroupId in place.
            if (!string.IsNullOrEmpty(id))
                this.Id = id;

            if (!string.IsNullOrEmpty(groupId))
                this.GroupId = groupId;
        }

        /// <summary>
        /// Copies every persisted field except Id onto this instance and returns it for chaining;
        /// the same Project object is assigned, not a copy.
        /// </summary>
        public VacationEntry Clone(VacationEntry entry)
        {
            ApprovalStatus = entry.ApprovalStatus;
            SyncAction = entry.SyncAction;
            SyncStatus = entry.SyncStatus;
            SyncFailureMessage = entry.SyncFailureMessage;
            AbsenceType = entry.AbsenceType;
            TimeValue = entry.TimeValue;
            ResourceType = entry.ResourceType;
            FromDate = entry.FromDate;
            ToDate = entry.ToDate;
            ToTime = entry.ToTime;
            FromTime = entry.FromTime;
            Remark = entry.Remark;
            Project = entry.Project;
            Updated = entry.Updated;
            GroupId = entry.GroupId;
            return this;
        }

        /// <summary>
        /// Each Flag method resets SyncStatus and clears the failure message so an earlier failure
        /// is not reported with the newly queued action.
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

        /// <summary>
        /// Clears the queued action and records syncStatus and errMsg together, closing the cycle a
        /// Flag method opened.
        /// </summary>
        public void SetSyncStatus(SyncStatus syncStatus, string errMsg)
        {
            SyncAction = SyncAction.None;
            SyncStatus = syncStatus;
            SyncFailureMessage = errMsg;
        }

        public static VacationEntry MergeEntries(List<VacationEntry> entries)
        {
            // Null or empty input yields null; otherwise the result is always a new object with a
            // new Id, never one of the inputs.
            switch (entries?.Count() ?? 0)
            {
                case 0: return null;
                case 1: return new VacationEntry(entries.Single());
            }
            var sorted = entries.OrderBy(e => e.FromDate).ToList();
            entries = sorted;
            // Copies the earliest entry, takes end date and time from the entry with the latest
            // FromDate, and sums TimeValue; entries for Monday (8) and Tuesday (4) give one
            // Monday–Tuesday entry worth 12.
            return new VacationEntry(sorted.First())
            {
                ToDate = entries.Last().ToDate,
                ToTime = entries.Last().ToTime,
                TimeValue = entries.Sum(e => e.TimeValue)
            };
        }
    }
}
