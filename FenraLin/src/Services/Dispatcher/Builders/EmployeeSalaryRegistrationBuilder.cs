/*
 * Builds a local EmployeeSalaryEntry from a salary registration read from the HR API, marked as
 * synchronized with no pending sync action. The constructor maps the header fields and each salary
 * element, narrowing several nullable numeric fields to int?. WithProject and WithType attach
 * local related objects before Build returns the entry.
 */
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Database.Utils;
using FenraLin.Models;
using FenraLin.Integrations.HrApi.Entities.API;
using Realms;

namespace FenraLin.Services.Dispatcher.Builders
{
    public class EmployeeSalaryRegistrationBuilder : IBuilder<EmployeeSalaryEntry>
    {
        private readonly EmployeeSalaryEntry _result;

        /// <summary>
        /// ApprovalStatus must be present, or .Value throws. Its mapping depends on whether
        /// ProcessedDate is set. GroupId takes the registration's Id, and the registration type
        /// number is stored as text.
        /// </summary>
        public EmployeeSalaryRegistrationBuilder(SalaryRegistrationDataExtended data)
        {
            _result = new EmployeeSalaryEntry();
            
            var dto = data.Attributes;
            
            _result = new EmployeeSalaryEntry
            {
                FirstName = data.FirstName,
                LastName = data.LastName,
                Initials = data.Initials,
                Name = dto.Name,
                StartDate = dto.StartDate,
                EndDate = dto.EndDate,
                ProcessedDate = dto.ProcessedDate,
                LastUpdated = dto.LastUpdated,
                UpdatedDate = dto.UpdatedDate,
                AuditTrail = dto.AuditTrail,
                Comment = dto.Comment,
                Enter = dto.Enter,
                Frequency = (int?) dto.Frequency,
                SalaryItemDescription = dto.SalaryItemDescription,
                AccountNumber = dto.AccountNumber,
                AggreementCode = dto.AggreementCode,
                EmployeeId = dto.EmployeeId,
                EmployerId = (int?) dto.EmployerId,
                ProjectId = dto.ProjectId,
                RecipientsDepartment = dto.RecipientsDepartment,
                RegistrationNumber = (int?) dto.RegistrationNumber,
                RejectionComment = dto.RejectionComment,
                SettlementMethod = dto.SettlementMethod,
                ChangeReasonCode = dto.ChangeReasonCode,
                UpdatedBy = dto.UpdatedBy,
                SalaryId = (int?) dto.SalaryId,
                ApprovalStatus = ((ApproveStatusMle) dto.ApprovalStatus!.Value)
                    .ToInternal(dto.ProcessedDate != null),
                FileInfoId = (int?) dto.FileInfoId,
                ProcessedSalaryId = (int?) dto.ProcessedSalaryId,
                RecipientsAggreementNo = dto.RecipientsAggreementNo,
                SenderCustomerNo = dto.SenderCustomerNo,
                SettlementTypeNo = (int?) dto.SettlementTypeNo,
                ServiceAgencyId = (int?) dto.ServiceAgencyId,
                GroupId = dto.Id,
                SalaryRegistrationTypeNumber = dto.SalaryRegistrationTypeNumber.ToString(),
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Synchronized
            };

            // Each element needs both ServiceAgencyId and SalaryRegistrationElementType, or .Value
            // throws. The element type is cast by numeric value into SalaryInputType, so the two
            // enums must share their numbering. The element's Id is kept as its GroupId.
            foreach (var element in data.Attributes.SalaryRegistrationElements)
            {
                _result.Elements.Add(new SalaryRegistrationElement
                {
                    ServiceAgencyId = (int) element.ServiceAgencyId!.Value,
                    Value = element.Value,
                    ElementType = (SalaryInputType)element.SalaryRegistrationElementType!.Value,
                    Description = element.SalaryItemElementDescription,
                    GroupId = element.Id
                });
            }
        }

        /// <summary>
        /// Sets the project on the shared entry and returns the builder for chaining.
        /// </summary>
        public EmployeeSalaryRegistrationBuilder WithProject(Project project)
        {
            _result.Project = project;
            
            return this;
        }
        
        /// <summary>
        /// Sets the salary type on the same entry and returns the builder for chaining.
        /// </summary>
        public EmployeeSalaryRegistrationBuilder WithType(Database.Models.EmployeeSalaryType type)
        {
            _result.SalaryType = type;

            return this;
        }

        /// <summary>
        /// Returns the entry held by this builder, not a copy.
        /// </summary>
        public EmployeeSalaryEntry Build() => _result;
    }
}
