/*
 * Turns an HR API salary registration DTO into a local SalaryEntry marked as received, with
 * nothing to push. The constructor does all the field mapping, and WithProject and WithType attach
 * related objects and return the builder for chaining. Build hands back the single instance, so
 * repeated calls return the same object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Integrations.HrApi.Entities.API;

namespace FenraLin.Services.Dispatcher.Builders
{
    //https://sourcemaking.com/design_patterns/builder
    //http://wiki.c2.com/?BuilderPattern
    public class SalaryRegistrationBuilder : IBuilder<SalaryEntry>
    {
        private readonly SalaryEntry _result = new SalaryEntry();

        public SalaryRegistrationBuilder(SalaryRegistrationDTO attributes)
        {
            _result.Name = attributes.Name;
            _result.GroupId = attributes.Id;
            // A missing end falls back to the start, and a missing start to the current time. A
            // StartDate at 08:00 with no EndDate gives both dates and both times at 08:00; with
            // neither date, both dates are now and both times are zero.
            _result.FromDate = attributes.StartDate ?? DateTime.Now;
            _result.ToDate = attributes.EndDate ?? attributes.StartDate ?? DateTime.Now;
            _result.FromTime = attributes.StartDate?.TimeOfDay ?? TimeSpan.Zero;
            _result.ToTime = attributes.EndDate?.TimeOfDay ?? attributes.StartDate?.TimeOfDay ?? TimeSpan.Zero;
            _result.Remark = attributes.Comment;
            _result.FileInfo = attributes.FileInfoId != null ? (int?) attributes.FileInfoId : null;
            // Value comes from the first Quantity or Rate element, or 0 when there is none. Under
            // the invariant culture "7.5" reads as 7.5, while the comma is a group separator, so
            // "7,5" reads as 75.
            _result.Value = float.Parse(
                attributes.SalaryRegistrationElements.FirstOrDefault(v =>
                            v.SalaryRegistrationElementType == SalaryRegistrationElementType.Quantity ||
                            v.SalaryRegistrationElementType == SalaryRegistrationElementType.Rate)?.Value
                        .ToLowerInvariant() ??
                    "0", CultureInfo.InvariantCulture);
            // A missing SalaryId becomes 0.
            _result.SalaryId = (int) attributes.SalaryId.GetValueOrDefault();
            // The converter also receives whether ProcessedDate is set.
            _result.ApprovalStatus = ApprovalStatusConverter.ToInternal((ApproveStatusMle) attributes.ApprovalStatus.Value, attributes.ProcessedDate != null);
            _result.SyncAction = SyncAction.None; // the server's copy: nothing to push
            _result.SyncStatus = SyncStatus.Received;
            _result.Updated = attributes.LastUpdated ?? DateTime.Now;
        }

        public SalaryRegistrationBuilder WithProject(Project project)
        {
            _result.Project = project;
            return this;
        }

        public SalaryRegistrationBuilder WithType(SalaryType type)
        {
            _result.SalaryType = type;
            return this;
        }

        public SalaryEntry Build()
        {
            return _result;
        }
    }
}
