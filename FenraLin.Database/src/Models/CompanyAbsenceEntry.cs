/*
 * Stores one company absence record as a Realm object, keeping TimeSpan and enum values in long or
 * int backing properties mapped to the stored column names. Every constructor first assigns a
 * fresh GUID Id and Pending approval, then may copy another entry or apply a given Id and group.
 * MergeEntries folds several entries into one spanning entry. The Flag methods set a pending sync
 * action and clear the status and message, while SetSyncStatus records an outcome and clears the
 * action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FenraLin.Database.Models.Enums;
using Realms;

namespace FenraLin.Database.Models
{
    // Entry in realm database for company absence
    // IMPORTANT: Realms do NOT support non-nullable enums
    // - any enums are stored as their int value in a mapped backing property
    [SuppressMessage("ReSharper", "UseStringInterpolation")]
    public class CompanyAbsenceEntry : RealmObject, IEntry
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string GroupId { get; set; }

        public AbsenceType AbsenceType { get; set; }

        public DateTimeOffset FromDate { get; set; }
        public DateTimeOffset ToDate { get; set; }

        public TimeSpan ToTime
        {
            // The span is stored as ticks, for example 1.5 hours becomes 54,000,000,000 and reads
            // back unchanged.
            get => TimeSpan.FromTicks(_ToTime);
            set => _ToTime = value.Ticks;
        }

        [MapTo("ToTime")] private long _ToTime { get; set; }

        public TimeSpan FromTime
        {
            get => TimeSpan.FromTicks(_FromTime);
            set => _FromTime = value.Ticks;
        }

        [MapTo("FromTime")] private long _FromTime { get; set; }

        public ResourceType ResourceType
        {
            // A stored int that matches no ResourceType member reads back as Undefined instead of
            // an out-of-range enum value; the setter writes the cast int as is.
            get => (Enum.IsDefined(typeof(ResourceType), _TimeUnit))
                ? (ResourceType) _TimeUnit
                : ResourceType.Undefined;
            set => _TimeUnit = (int) value;
        }

        [MapTo("ResourceType")] private int _TimeUnit { get; set; }

        public float TimeValue { get; set; }

        public ApprovalStatus ApprovalStatus
        {
            get => (Enum.IsDefined(typeof(ApprovalStatus), _ApprovalStatus))
                ? (ApprovalStatus) _ApprovalStatus
                : ApprovalStatus.Undefined;
            set => _ApprovalStatus = (int) value;
        }

        [MapTo("ApprovalStatus")] private int _ApprovalStatus { get; set; }

        public SyncAction SyncAction
        {
            get => (Enum.IsDefined(typeof(SyncAction), _SyncAction))
                ? (SyncAction) _SyncAction
                : SyncAction.None;
            set => _SyncAction = (int) value;
        }

        /// <summary>
        /// Unlike the time, resource and approval backing properties, this and _SyncStatus are
        /// public; a stored value with no matching member reads back as None.
        /// </summary>
        [MapTo("SyncAction")] public int _SyncAction { get; set; }

        public SyncStatus SyncStatus
        {
            get => (Enum.IsDefined(typeof(SyncStatus), _SyncStatus))
                ? (SyncStatus) _SyncStatus
                : SyncStatus.None;
            set => _SyncStatus = (int) value;
        }

        [MapTo("SyncStatus")] public int _SyncStatus { get; set; }

        public DateTimeOffset Updated { get; set; }

        public string Remark { get; set; }

        public Project Project { get; set; }

        public string SyncFailureMessage { get; set; }

        // -------------------- Construction --------------------

        [Preserve()]
        public CompanyAbsenceEntry() // default constructor - always called implicitly - needed (due to use of overloads)
        {
            Id = Guid.NewGuid().ToString();
            ApprovalStatus = ApprovalStatus.Pending;
        }

        public CompanyAbsenceEntry(CompanyAbsenceEntry from)
            : this() // Note that we rely on the default constructor to set Id and ApprovalStatus.
        {
            // Clone copies every field except Id, so the copy keeps the new GUID from the default
            // constructor.
            Clone(from);
        }

        // Create an entry with the given Id and GroupId (a new unique Id is kept when none is given)
        public CompanyAbsenceEntry(string id, string groupId)
            : this() // Note that we rely on the default constructor to set Id and ApprovalStatus.
        {
            // A null or empty id keeps the generated GUID, and a null or empty groupId leaves
            // GroupId unassigned.
            if (!string.IsNullOrEmpty(id))
                Id = id;
            if (!string.IsNullOrEmpty(groupId))
                GroupId = groupId;
        }

        /// <summary>
        /// Overwrites this instance's fields with those of entry, leaving Id untouched, and returns
        /// this so it can be used in constructor chaining.
        /// </summary>
        public CompanyAbsenceEntry Clone(CompanyAbsenceEntry entry)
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


        // For partial days
        public static CompanyAbsenceEntry MergeEntries(List<CompanyAbsenceEntry> entries)
        {
            // A null list counts as zero entries, so both null and empty input return null.
            switch (entries?.Count() ?? 0)
            {
                case 0:
                    return null;
                case 1:
                    // Even a single entry is returned as a new object with its own new Id.
                    return new CompanyAbsenceEntry(entries.Single());
                default:
                    // Sorting by FromDate lets the first entry supply the start and the last
                    // supply the end; for example 08:00–12:00 with value 4 and 13:00–17:00 with
                    // value 4 merge into 08:00–17:00 with value 8.
                    entries = entries.OrderBy(e => e.FromDate).ToList();
                    return new CompanyAbsenceEntry(entries.First())
                    {
                        ToDate = entries.Last().ToDate,
                        ToTime = entries.Last().ToTime,
                        TimeValue = entries.Sum(e => e.TimeValue)
                    };
            }
        }

        public void FlagForDelete()
        {
            // The status and message are reset so the previous sync outcome no longer applies to
            // the newly queued action.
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
            // Recording a result clears the pending action, so the entry no longer shows an action
            // to sync.
            SyncAction = SyncAction.None;
            SyncStatus = syncStatus;
            SyncFailureMessage = errMsg;
        }
    }
}
