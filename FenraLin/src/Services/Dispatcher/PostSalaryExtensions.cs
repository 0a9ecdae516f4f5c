/*
 * Converts a local salary entry into a salary registration for posting to the HR API. The
 * registration always carries exactly one element, whose type and text value come from the salary
 * type's resource type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FenraLin.Database;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Integrations.HrApi.Entities.API;
using Realms;

namespace FenraLin.Services.Dispatcher
{
    public static class PostSalaryExtensions
    {
        /// <summary>
        /// UpdatedDate is the local time of this call, not the entry's own update time. Start and
        /// end dates are converted to local time. ProjectId is read from Project.ProjectId, and the
        /// type number is always Recorded. A null fileId stays null after the cast.
        /// </summary>
        public static PostSalaryRegistration CopyFrom(this SalaryEntry entry, int? fileId = null)
        {
            var now = DateTime.Now;

            return new PostSalaryRegistration
                {
                    StartDate = entry.FromDate.LocalDateTime,
                    EndDate = entry.ToDate.LocalDateTime,
                    Comment = entry.Remark,
                    UpdatedDate = now,
                    SalaryRegistrationElements = new List<PostSalaryRegistrationElement>
                    {
                        GetSalaryRegistrationElement(entry.SalaryType, entry.Value)
                    },
                    Name = entry.Name,
                    FileInfoId = (uint?)fileId,
                    SalaryId = (uint) entry.SalaryId,
                    SalaryRegistrationTypeNumber = SalaryRegistrationTypeNumber.Recorded.ToString(),
                    ProjectId = entry.Project?.ProjectId
                }
                ;
        }

        /// <summary>
        /// The value is formatted with the invariant culture, so 1.5 is sent as "1.5" on every
        /// locale. A null SalaryType fails when ResourceType is read.
        /// </summary>
        private static PostSalaryRegistrationElement GetSalaryRegistrationElement(SalaryType type, float value)
        {
            switch (type.ResourceType)
            {
                // Time, currency and amounts all map to the Time element type, so the back end
                // cannot tell them apart by element type.
                case ResourceType.Time:
                case ResourceType.Currency:
                case ResourceType.Amount:
                    return new PostSalaryRegistrationElement
                    {
                        SalaryRegistrationElementType = SalaryRegistrationElementType.Time.ToString(),
                        Value = value.ToString(CultureInfo.InvariantCulture)
                    };
                // Count is the only resource type that keeps a separate element type.
                case ResourceType.Count:
                    return new PostSalaryRegistrationElement
                    {
                        SalaryRegistrationElementType = SalaryRegistrationElementType.Count.ToString(),
                        Value = value.ToString(CultureInfo.InvariantCulture)
                    };
                // Any other resource type throws, passing the whole SalaryType as the bad value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
