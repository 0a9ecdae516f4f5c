/*
 * Builds a local EmployeeAbsenceEntry from an absence registration read from the HR API, marked as
 * synchronized with no pending sync action. The constructor copies the registration's header
 * fields and every element. WithType and WithProject then attach local related objects, and Build
 * returns the finished entry.
 */
using System.Linq;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Utils;
using FenraLin.Helpers;
using FenraLin.Integrations.HrApi.Entities.API;

namespace FenraLin.Services.Dispatcher.Builders
{
    public class EmployeeAbsenceRegistrationBuilder : IBuilder<EmployeeAbsenceEntry>
    {
        /// <summary>
        /// Created once in the constructor and changed by the With methods. Build hands out this
        /// same instance, so With calls made after Build also change the entry already returned.
        /// </summary>
        private readonly EmployeeAbsenceEntry _result;

        /// <summary>
        /// AbsenceRegistrationElements must be non-empty, because First throws on an empty list.
        /// The group comes from the first element's type code only, looked up with the isFinance
        /// flag. ProjectId must be empty or an integer string; otherwise int.Parse throws a
        /// FormatException.
        /// </summary>
        public EmployeeAbsenceRegistrationBuilder(AbsenceRegistrationDataExtended data, bool isFinance)
        {
            var attr = data.Attributes;

            _result = new EmployeeAbsenceEntry
            {
                MleID = data.Id,
                GroupId = attr.GroupId,
                ServiceAgencyId = attr.ServiceAgencyId,
                StartDate = attr.StartDate,
                EndDate = attr.EndDate,
                ICalEventId = attr.ICalEventId,
                Comment = attr.Comment,
                RejectionComment = attr.RejectionComment,
                ProjectId = string.IsNullOrEmpty(attr.ProjectId) ? (int?) null : int.Parse(attr.ProjectId),
                CalendarCode = attr.CalendarCode,
                UpdatedDate = attr.UpdatedDate,
                UpdatedBy = attr.UpdatedBy,
                LastUpdated = attr.LastUpdated,
                Amount = attr.Amount,
                Group = AbsenceCodesLookup.Get(attr.AbsenceRegistrationElements.First().AbsenceTypeCode, isFinance),
                FirstName = data.FirstName,
                LastName = data.LastName,
                Initials = data.Initials,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Synchronized,
            };
            
            // Every element must carry an ApprovalStatus, or .Value throws. ToInternal is told
            // whether the element has a ProcessedDate, so the same API status can map to different
            // internal states.
            foreach (var element in data.Attributes.AbsenceRegistrationElements)
            {
                _result.Elements.Add(new AbsenceRegistrationElement
                    {
                        MleID = element.Id,
                        EmployeeId = element.EmployeeId,
                        EmployerId = element.EmployerId,
                        ServiceAgencyId = element.ServiceAgencyId,
                        AbsenceTypeCode = element.AbsenceTypeCode,
                        Duration = element.Duration,
                        StartDate = element.StartDate,
                        EndDate = element.EndDate,
                        Amount = element.Amount,
                        ApprovalStatus = ((ApproveStatusMle) element.ApprovalStatus!.Value).ToInternal(element.ProcessedDate != null),
                        FromTime = element.StartTime,
                        ToTime = element.EndTime,
                        MarkForDeletion = element.MarkForDeletion,
                        ProcessedDate = element.ProcessedDate,
                        ProcessedBatchNo = element.ProcessedBatchNo,
                        GroupId = element.GroupId,
                        Name = element.Name,
                        UpdatedDate = element.UpdatedDate,
                        UpdatedBy = element.UpdatedBy,
                        LastUpdated = element.LastUpdated,
                        AuditTrail = element.AuditTrail
                    }
                );
            }
        }
        
        /// <summary>
        /// Returns the builder so it can be chained with WithProject and Build.
        /// </summary>
        public EmployeeAbsenceRegistrationBuilder WithType(EmployeeAbsenceType type)
        {
            _result.AbsenceType = type;
            return this;
        }

        public EmployeeAbsenceRegistrationBuilder WithProject(Project project)
        {
            _result.Project = project;
            return this;
        }
        
        /// <summary>
        /// Does not copy; returns the entry held by this builder.
        /// </summary>
        public EmployeeAbsenceEntry Build() => _result;
    }
}
