/*
 * Builds a filtered list of sick leave, vacation, company absence, salary, employee salary and
 * employee absence entries from Realm queries, publishes it through All, and publishes single
 * inserts and updates through Change. InitFilters stores the filter state. QueryModus turns that
 * state into one of four modes, and every query property switches on that mode. The AsList
 * properties turn those queries into lists, merging or trimming to one item in group and
 * single-entry modes. UpdateData assembles the full list for the chosen DisplayType and approval
 * statuses, while the SubscribeFor handlers watch the same queries and either push single changes
 * or pass a rebuild label to NewData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Realms;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Queries;
using FenraLin.Database.Models.Absence;

namespace FenraLin.Database.Streams
{
    public class RegistrationsStream : BaseStream
    {
        public RegistrationsStream(
            RealmProvider realmProvider,
            SickLeaveEntryQuery sickLeaveEntryQuery,
            VacationEntryQuery vacationEntryQuery,
            CompanyAbsenceEntryQuery companyAbsenceEntryQuery,
            SalaryEntryQuery salaryEntryQuery,
            EmployeeSalaryEntryQuery employeeSalaryEntryQuery,
            EmployeeAbsenceEntryQuery employeeAbsenceEntryQuery) : base(realmProvider)
        {
            _sickLeaveEntryQuery = sickLeaveEntryQuery;
            _vacationEntryQuery = vacationEntryQuery;
            _companyAbsenceEntryQuery = companyAbsenceEntryQuery;
            _salaryEntryQuery = salaryEntryQuery;
            _employeeSalaryEntryQuery = employeeSalaryEntryQuery;
            _employeeAbsenceEntryQuery = employeeAbsenceEntryQuery;

            // SubscribeToData and UpdateData reach the database only through these six fields and
            // the properties built on them, so the fields are assigned before Initialize runs.
            Initialize();
        }

        private readonly SickLeaveEntryQuery _sickLeaveEntryQuery;
        private readonly VacationEntryQuery _vacationEntryQuery;
        private readonly CompanyAbsenceEntryQuery _companyAbsenceEntryQuery;
        private readonly SalaryEntryQuery _salaryEntryQuery;
        private readonly EmployeeSalaryEntryQuery _employeeSalaryEntryQuery;
        private readonly EmployeeAbsenceEntryQuery _employeeAbsenceEntryQuery;

        /// <summary>
        /// _all starts with an empty list, so a subscriber to All gets an empty list before the
        /// first rebuild and the latest published list after it. If a rebuild throws, the previous
        /// list stays current.
        /// </summary>
        private readonly BehaviorSubject<List<DisplayEntry>> _all = new BehaviorSubject<List<DisplayEntry>>(new List<DisplayEntry>());
        public IObservable<List<DisplayEntry>> All => _all;

        /// <summary>
        /// _change starts with null, so a new subscriber to Change first receives null and must
        /// skip it. Later values are single entries from the notification handlers, tagged Create
        /// for insertions and Update for modifications.
        /// </summary>
        private readonly BehaviorSubject<DisplayEntry> _change = new BehaviorSubject<DisplayEntry>(null);
        public IObservable<DisplayEntry> Change => _change;

        /// <summary>
        /// Starts true and is then reset at the start of each UpdateData call: it is true when that
        /// call's source label is init and false for any other source.
        /// </summary>
        public bool Initializing { get; private set; } = true;

        private DisplayType _displayType = DisplayType.All;
        private bool _onlyFailed;
        /// <summary>
        /// Starts with every approval status, so nothing is dropped by status until InitFilters
        /// supplies a narrower set.
        /// </summary>
        private IEnumerable<ApprovalStatus> _approvalStatusFilter = AllApprovalStatuses.Get();
        /// <summary>
        /// An empty group id or entry id means that filter is off, because QueryModus tests both
        /// with IsNullOrEmpty.
        /// </summary>
        private string _filterGroupId = string.Empty;
        private string _filterEntryId = string.Empty;

        /// <summary>
        /// A null or empty id and a null status filter leave the earlier values in place, so a
        /// later call cannot clear an id set by an earlier one. displayType and onlyFailed are
        /// always overwritten, including back to their defaults. Example: InitFilters(groupId: g)
        /// followed by InitFilters() keeps g but resets the type to All and onlyFailed to false.
        /// </summary>
        public void InitFilters(
            string id = null,
            string groupId = null,
            DisplayType displayType = DisplayType.All,
            bool onlyFailed = false,
            IEnumerable<ApprovalStatus> approvalStatusFilter = null)
        {
            if (!string.IsNullOrEmpty(id))
                _filterEntryId = id;

            if (!string.IsNullOrEmpty(groupId))
                _filterGroupId = groupId;

            if (approvalStatusFilter != null)
            {
                _approvalStatusFilter = approvalStatusFilter;
            }

            _displayType = displayType;
            _onlyFailed = onlyFailed;

            // Requests a rebuild with the new filters. The subscriptions are not recreated here,
            // so the result sets they watch stay the ones chosen when SubscribeToData ran.
            NewData("init_filters");
        }

        /// <summary>
        /// When true, every relevant notification triggers a full rebuild instead of per-item
        /// Change events, including notifications that hold only insertions or modifications.
        /// </summary>
        public bool NoChangeSets { get; set; } = false;

        #region Queries

        /// <summary>
        /// Maps the filters to a mode: 3 when only failed entries are wanted, otherwise 0 for a
        /// group id, otherwise 1 for a single entry id, otherwise 2 for everything. The order
        /// decides precedence. With onlyFailed false and both group g and id e set, the mode is 0
        /// and e is ignored. With onlyFailed true, both ids are ignored.
        /// </summary>
        private int QueryModus
        {
            get
            {
                var noGroup = string.IsNullOrEmpty(_filterGroupId);
                var noSingle = string.IsNullOrEmpty(_filterEntryId);
                var onlyFailed = _onlyFailed;

                return onlyFailed
                    ? 3
                    : !noGroup
                        ? 0
                        : !noSingle
                            ? 1
                            : 2;
            }
        }

        /// <summary>
        /// Runs the query twice, once for Any and once for First, and returns an empty list or a
        /// list holding the first match. Which match comes first depends on the query's ordering.
        /// </summary>
        private List<T> SingleOrEmptyList<T>(IQueryable<T> set)
        {
            return !set.Any()
                ? new List<T>()
                : new List<T>() {set.First()};
        }

        /// <summary>
        /// Wraps a single value and turns null into an empty list. In group mode it receives the
        /// merged result of MergeEntries.
        /// </summary>
        private List<T> SingleOrEmptyList<T>(T item)
        {
            return item == null
                ? new List<T>()
                : new List<T>() { item };
        }

        /// <summary>
        /// The mode is recomputed on every read. Mode 2 and any other value fall to the default and
        /// return every entry. Single-entry mode filters All by Id.
        /// </summary>
        private IQueryable<SickLeaveEntry> SickLeaveEntries
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return _sickLeaveEntryQuery.AllByGroupId(_filterGroupId);
                    case 1:
                        return _sickLeaveEntryQuery.All().Where(e => e.Id == _filterEntryId);
                    case 3:
                        return _sickLeaveEntryQuery.Failed();
                    default:
                        return _sickLeaveEntryQuery.All();
                }
            }
        }

        /// <summary>
        /// In group mode, all entries of the group are merged through MergeEntries into at most one
        /// element. In single-entry mode, only the first match is kept. In failed and unfiltered
        /// modes, the whole query is materialized.
        /// </summary>
        private List<SickLeaveEntry> SickLeaveEntriesAsList
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return SingleOrEmptyList(SickLeaveEntry.MergeEntries(SickLeaveEntries.ToList()));
                    case 1:
                        return SingleOrEmptyList(SickLeaveEntries);
                    default:
                        return SickLeaveEntries.ToList();
                }
            }
        }

        /// <summary>
        /// Same mode mapping as SickLeaveEntries, applied to vacation entries.
        /// </summary>
        private IQueryable<VacationEntry> VacationEntries
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return _vacationEntryQuery.AllByGroupId(_filterGroupId);
                    case 1:
                        return _vacationEntryQuery.All().Where(e => e.Id == _filterEntryId);
                    case 3:
                        return _vacationEntryQuery.Failed();
                    default:
                        return _vacationEntryQuery.All();
                }
            }
        }

        /// <summary>
        /// Same shaping as SickLeaveEntriesAsList: a merge in group mode, the first match in
        /// single-entry mode, and the full list otherwise.
        /// </summary>
        private List<VacationEntry> VacationEntriesAsList
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return SingleOrEmptyList(VacationEntry.MergeEntries(VacationEntries.ToList()));
                    case 1:
                        return SingleOrEmptyList(VacationEntries);
                    default:
                        return VacationEntries.ToList();
                }
            }
        }

        /// <summary>
        /// Same mode mapping as SickLeaveEntries, applied to company absence entries.
        /// </summary>
        private IQueryable<CompanyAbsenceEntry> CompanyAbsenceEntries
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return _companyAbsenceEntryQuery.AllByGroupId(_filterGroupId);
                    case 1:
                        return _companyAbsenceEntryQuery.All().Where(e => e.Id == _filterEntryId);
                    case 3:
                        return _companyAbsenceEntryQuery.Failed();
                    default:
                        return _companyAbsenceEntryQuery.All();
                }
            }
        }

        /// <summary>
        /// Group mode merges the group's company absence entries into at most one element, and
        /// single-entry mode keeps at most one match.
        /// </summary>
        private List<CompanyAbsenceEntry> CompanyAbsenceEntriesAsList
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return SingleOrEmptyList(CompanyAbsenceEntry.MergeEntries(CompanyAbsenceEntries.ToList()));
                    case 1:
                        return SingleOrEmptyList(CompanyAbsenceEntries);
                    default:
                        return CompanyAbsenceEntries.ToList();
                }
            }
        }

        /// <summary>
        /// Same mode mapping as SickLeaveEntries, applied to salary entries.
        /// </summary>
        private IQueryable<SalaryEntry> SalaryEntries
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return _salaryEntryQuery.AllByGroupId(_filterGroupId);
                    case 1:
                        return _salaryEntryQuery.All().Where(e => e.Id == _filterEntryId);
                    case 3:
                        return _salaryEntryQuery.Failed();
                    default:
                        return _salaryEntryQuery.All();
                }
            }
        }

        /// <summary>
        /// Group mode merges the group's salary entries through SalaryEntry.MergeEntries, and
        /// single-entry mode keeps at most the first match.
        /// </summary>
        private List<SalaryEntry> SalaryEntriesAsList
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return SingleOrEmptyList(SalaryEntry.MergeEntries(SalaryEntries.ToList()));
                    case 1:
                        return SingleOrEmptyList(SalaryEntries);
                    default:
                        return SalaryEntries.ToList();
                }
            }
        }


        /// <summary>
        /// Every mode orders by StartDate ascending. That ordering decides which entry
        /// SingleOrEmptyList keeps in EmployeeSalaryEntriesAsList.
        /// </summary>
        private IQueryable<EmployeeSalaryEntry> EmployeeSalaryEntries
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return _employeeSalaryEntryQuery
                            .AllByGroupId(_filterGroupId)
                            .OrderBy(entry => entry.StartDate);
                    case 1:
                        return _employeeSalaryEntryQuery.All()
                            .Where(e => e.Id == _filterEntryId)
                            .OrderBy(entry => entry.StartDate);
                    case 3:
                        return _employeeSalaryEntryQuery.Failed()
                            .OrderBy(entry => entry.StartDate);
                    default:
                        return _employeeSalaryEntryQuery.All()
                            .OrderBy(entry => entry.StartDate);
                }
            }
        }

        /// <summary>
        /// Group and single-entry modes both keep only the first entry, with no merge step. In
        /// group mode that is the entry with the earliest StartDate: of entries starting on day 5
        /// and day 2, the day 2 entry is kept and the other is dropped.
        /// </summary>
        private List<EmployeeSalaryEntry> EmployeeSalaryEntriesAsList
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return SingleOrEmptyList(EmployeeSalaryEntries);
                    case 1:
                        return SingleOrEmptyList(EmployeeSalaryEntries);
                    default:
                        return EmployeeSalaryEntries.ToList();
                }
            }
        }

        /// <summary>
        /// Ordered by StartDate ascending in every mode, like EmployeeSalaryEntries, so the
        /// trimming in EmployeeAbsenceEntriesAsList keeps the earliest entry.
        /// </summary>
        private IQueryable<EmployeeAbsenceEntry> EmployeeAbsenceEntries
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return _employeeAbsenceEntryQuery
                            .AllByGroupId(_filterGroupId)
                            .OrderBy(entry => entry.StartDate);
                    case 1:
                        return _employeeAbsenceEntryQuery.All()
                            .Where(e => e.Id == _filterEntryId)
                            .OrderBy(entry => entry.StartDate);
                    case 3:
                        return _employeeAbsenceEntryQuery.Failed()
                            .OrderBy(entry => entry.StartDate);
                    default:
                        return _employeeAbsenceEntryQuery.All()
                            .OrderBy(entry => entry.StartDate);
                }
            }
        }

        /// <summary>
        /// Group mode keeps only the earliest-starting absence entry of the group, with no merge,
        /// and failed or unfiltered modes return the whole ordered list.
        /// </summary>
        private List<EmployeeAbsenceEntry> EmployeeAbsenceEntriesAsList
        {
            get
            {
                switch (QueryModus)
                {
                    case 0:
                        return SingleOrEmptyList(EmployeeAbsenceEntries);
                    case 1:
                        return SingleOrEmptyList(EmployeeAbsenceEntries);
                    default:
                        return EmployeeAbsenceEntries.ToList();
                }
            }
        }

        #endregion

        /// <summary>
        /// Five calls create six subscriptions, because SubscribeForEmployeeSalary also watches
        /// employee absence entries. Each query property is read once here, so the QueryModus in
        /// effect at this moment decides which result set each handler watches.
        /// </summary>
        protected override void SubscribeToData(Realm realm)
        {
            SubscribeForSickness();
            SubscribeForVacation();
            SubscribeForCompanyAbsence();
            SubscribeForSalary();
            SubscribeForEmployeeSalary();

            // The label init is the one UpdateData compares against to set Initializing.
            NewData("init");
        }

        /// <summary>
        /// Collects entries per category in a fixed order: sickness, vacation, company absence,
        /// salary, employee salary, employee absence. DisplayType.All covers only the first four
        /// categories, EmployeeRegistrations covers the two employee categories, and a
        /// single-category type covers just its own.
        /// </summary>
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // Set before any query runs, so Initializing already holds the right value when
                // the resulting list is published to All.
                Initializing = fromSource == "init";

                var allEntries = new List<DisplayEntry>();

                if (_displayType == DisplayType.All || _displayType == DisplayType.Sickness)
                {
                    var sickness = SickLeaveEntriesAsList;
                    // The status filter runs after the list shaping. In group or single-entry
                    // mode, a merged or single entry with an excluded status therefore yields no
                    // entry at all rather than a different one.
                    sickness = sickness.Where(entry => _approvalStatusFilter.Contains(entry.ApprovalStatus)).ToList();

                    if (sickness.Any())
                        allEntries.AddRange(sickness.Select(e => DisplayEntry.Create(e, DisplayAction.Create)));

                }
                if (_displayType == DisplayType.All || _displayType == DisplayType.Vacation)
                {
                    var vacation = VacationEntriesAsList;
                    vacation = vacation.Where(entry => _approvalStatusFilter.Contains(entry.ApprovalStatus)).ToList();

                    if (vacation.Any())
                        allEntries.AddRange(vacation.Select(e => DisplayEntry.Create(e, DisplayAction.Create)));
                }
                if (_displayType == DisplayType.All || _displayType == DisplayType.CompanyAbsence)
                {
                    var companyAbsence = CompanyAbsenceEntriesAsList;
                    companyAbsence = companyAbsence.Where(entry => _approvalStatusFilter.Contains(entry.ApprovalStatus)).ToList();

                    if (companyAbsence.Any())
                        allEntries.AddRange(companyAbsence.Select(e => DisplayEntry.Create(e, DisplayAction.Create)));
                }
                if (_displayType == DisplayType.All || _displayType == DisplayType.Salary)
                {
                    var salary = SalaryEntriesAsList;
                    salary = salary.Where(entry => _approvalStatusFilter.Contains(entry.ApprovalStatus)).ToList();

                    if (salary.Any())
                        allEntries.AddRange(salary.Select(e => DisplayEntry.Create(e, DisplayAction.Create)));
                }

                // The employee categories use their own display entry types and are not part of
                // DisplayType.All.
                if(_displayType == DisplayType.EmployeeSalary || _displayType == DisplayType.EmployeeRegistrations)
                {
                    var employeeSalary = EmployeeSalaryEntriesAsList;
                    employeeSalary = employeeSalary.Where(entry => _approvalStatusFilter.Contains(entry.ApprovalStatus)).ToList();

                    if (employeeSalary.Any())
                        allEntries.AddRange(employeeSalary.Select(entry => EmployeeSalaryDisplayEntry.Create(entry, DisplayAction.Create)));
                }

                if(_displayType == DisplayType.EmployeeAbsence || _displayType == DisplayType.EmployeeRegistrations)
                {
                    var employeeAbsence = EmployeeAbsenceEntriesAsList;
                    // Employee absence entries are filtered by the ApprovalStatus of their first
                    // element only.
                    employeeAbsence = employeeAbsence.Where(entry => _approvalStatusFilter.Contains(entry.Elements.First().ApprovalStatus)).ToList();

                    if (employeeAbsence.Any())
                        allEntries.AddRange(employeeAbsence.Select(entry => EmployeeAbsenceDisplayEntry.Create(entry, DisplayAction.Create)));
                }

                // Published only after every selected category has been collected. An exception
                // anywhere skips this line and leaves the previous list in All.
                _all.OnNext(allEntries);
            }
            catch (Exception)
            {
                //Try to avoid crash when app goes into background
            }
        }

        /// <summary>
        /// Realm's first callback carries null changes, so the guard skips it, and the initial list
        /// comes from the init rebuild instead. The DisplayType check runs at callback time, so a
        /// later InitFilters call mutes or unmutes this handler at once.
        /// </summary>
        private void SubscribeForSickness()
        {
            SickLeaveEntries.SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null)
                    return;

                if (_displayType != DisplayType.All && _displayType != DisplayType.Sickness)
                    return;

                if (NoChangeSets)
                {
                    NewData("sickness nochangesets");
                    return;
                }

                // Any deletion in a batch triggers a full rebuild and skips that batch's
                // insertions and modifications, which the rebuild already covers.
                if (changes.DeletedIndices.Any())
                {
                    NewData("sickness delete");
                    return;
                }

                // Inserted and new modified indices refer to the collection after the change, so
                // sender[i] is the current object. These Change events bypass the approval status
                // filter and the merging done in group mode.
                foreach (var i in changes.InsertedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Create));
                }

                foreach (var i in changes.NewModifiedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Update));
                }
            }).DisposeWith(SubscriptionDisposable);
        }

        /// <summary>
        /// Same flow as SubscribeForSickness, gated on DisplayType.All or Vacation.
        /// </summary>
        private void SubscribeForVacation()
        {
            VacationEntries.SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null)
                return;

                if (_displayType != DisplayType.All && _displayType != DisplayType.Vacation)
                    return;

                if (NoChangeSets)
                {
                    NewData("vacation nochangesets");
                    return;
                }

                if (changes.DeletedIndices.Any())
                {
                    NewData("vacation delete");
                    return;
                }

                foreach (var i in changes.InsertedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Create));
                }

                foreach (var i in changes.NewModifiedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Update));
                }
            }).DisposeWith(SubscriptionDisposable);
        }

        /// <summary>
        /// Same flow as SubscribeForSickness, gated on DisplayType.All or CompanyAbsence.
        /// </summary>
        private void SubscribeForCompanyAbsence()
        {
            CompanyAbsenceEntries.SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null)
                return;

                if (_displayType != DisplayType.All && _displayType != DisplayType.CompanyAbsence)
                    return;

                if (NoChangeSets)
                {
                    NewData("companyabsence nochangesets");
                    return;
                }

                if (changes.DeletedIndices.Any())
                {
                    NewData("companyabsence delete");
                    return;
                }

                foreach (var i in changes.InsertedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Create));
                }

                foreach (var i in changes.NewModifiedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Update));
                }
            }).DisposeWith(SubscriptionDisposable);
        }

        /// <summary>
        /// Same flow as SubscribeForSickness, gated on DisplayType.All or Salary.
        /// </summary>
        private void SubscribeForSalary()
        {
            SalaryEntries.SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null)
                return;

                if (_displayType != DisplayType.All && _displayType != DisplayType.Salary)
                    return;

                if (NoChangeSets)
                {
                    NewData("salary nochangesets");
                    return;
                }

                if (changes.DeletedIndices.Any())
                {
                    NewData("salary delete");
                    return;
                }

                foreach (var i in changes.InsertedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Create));
                }

                foreach (var i in changes.NewModifiedIndices)
                {
                    _change.OnNext(DisplayEntry.Create(sender[i], DisplayAction.Update));
                }
            }).DisposeWith(SubscriptionDisposable);
        }

        /// <summary>
        /// Gated on EmployeeRegistrations or EmployeeSalary, so these handlers stay silent under
        /// DisplayType.All, matching the categories UpdateData collects.
        /// </summary>
        private void SubscribeForEmployeeSalary()
        {
            EmployeeSalaryEntries.SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null)
                    return;

                if (_displayType != DisplayType.EmployeeRegistrations && _displayType != DisplayType.EmployeeSalary)
                    return;

                if (NoChangeSets)
                {
                    NewData("EMPLOYEE salary nochangesets");
                    return;
                }

                if (changes.DeletedIndices.Any())
                {
                    NewData("EMPLOYEE salary delete");
                    return;
                }

                foreach (var i in changes.InsertedIndices)
                {
                    // Items are wrapped as EmployeeSalaryDisplayEntry, the same type UpdateData
                    // produces for this category.
                    _change.OnNext((EmployeeSalaryDisplayEntry.Create(sender[i], DisplayAction.Create)));
                }

                foreach (var i in changes.NewModifiedIndices)
                {
                    _change.OnNext((EmployeeSalaryDisplayEntry.Create(sender[i], DisplayAction.Update)));
                }
            }).DisposeWith(SubscriptionDisposable);

            // Registers the employee absence subscription as well. SubscribeToData has no separate
            // call for it, so moving this block elsewhere needs a matching call there.
            EmployeeAbsenceEntries.SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null)
                    return;

                if (_displayType != DisplayType.EmployeeRegistrations && _displayType != DisplayType.EmployeeAbsence)
                    return;

                if (NoChangeSets)
                {
                    NewData("EMPLOYEE absence nochangesets");
                    return;
                }

                if (changes.DeletedIndices.Any())
                {
                    NewData("EMPLOYEE absence delete");
                    return;
                }

                foreach (var i in changes.InsertedIndices)
                {
                    // Wrapped as EmployeeAbsenceDisplayEntry, like the entries UpdateData builds
                    // for this category. These events are not checked against the first element's
                    // status.
                    _change.OnNext((EmployeeAbsenceDisplayEntry.Create(sender[i], DisplayAction.Create)));
                }

                foreach (var i in changes.NewModifiedIndices)
                {
                    _change.OnNext((EmployeeAbsenceDisplayEntry.Create(sender[i], DisplayAction.Update)));
                }
            }).DisposeWith(SubscriptionDisposable);
        }
    }
}
