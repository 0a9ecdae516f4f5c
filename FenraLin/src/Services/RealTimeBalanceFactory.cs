/*
 * Converts HR API balance objects into RealTime database models through overloads of Create,
 * chosen by argument type. The sub-balance overload nests the setup sub-category conversion, and
 * enum-typed fields are mapped by member name.
 */
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Integrations.HrApi.Entities.API;
using System;
using static FenraLin.Integrations.HrApi.Entities.API.BalanceGroup;
using static FenraLin.Integrations.HrApi.Entities.API.SetupSubCategory;

namespace FenraLin.Services
{
    public class RealTimeBalanceFactory
    {
        public static RealTimeBalance Create(BalanceGroup balanceGroup)
        {
            // Updated is stamped with the current local time and offset, not with a value from the
            // API.
            var obj = new RealTimeBalance
            {
                SetupCategoryId = balanceGroup.SetupCategoryId,
                Icon = balanceGroup.Icon,
                BalanceUnit = balanceGroup.BalanceUnit,
                BalanceUnitName = balanceGroup.BalanceUnitName,
                CustomerSpecificName = balanceGroup.CustomerSpecificName,
                CustomerSpecificHint = balanceGroup.CustomerSpecificHint,
                TotalPlanned = balanceGroup.TotalPlanned,
                TotalRemaining = balanceGroup.TotalRemaining,
                Updated = DateTimeOffset.Now,
            };
            return obj;
        }
        public static RealTimeSubBalance Create(SubBalanceGroup balanceGroup, int balanceUnit)
        {
            // The SubBalanceType text must name a SubBalanceType member exactly, case included;
            // otherwise Enum.Parse throws and no object is created. The unit comes from the caller
            // rather than from the group, and a missing setup sub-category stays null.
            var obj = new RealTimeSubBalance
            {
                CustomerSpecificName = balanceGroup.CustomerSpecificName,
                MaxEndDate = balanceGroup.MaxEndDate,
                MinStartDate = balanceGroup.MinStartDate,
                SetupPayrollTypeId = balanceGroup.SetupPayrollTypeId,
                SubBalanceType = Enum.Parse<SubBalanceType>(balanceGroup.SubBalanceType),
                SubBalanceTypeName = balanceGroup.SubBalanceTypeName,
                TotalPlanned = balanceGroup.TotalPlanned,
                TotalRemaining = balanceGroup.TotalRemaining,
                BalanceUnit = balanceUnit,
                RealTimeSetupSubCategory = balanceGroup.SetupSubCategory == null ? null : Create(balanceGroup.SetupSubCategory),
            };
            return obj;
        }
        /// <summary>
        /// Copies only RemainingSalaryPart.
        /// </summary>
        public static RealTimeSetupSubCategory Create(SetupSubCategory subCat)
        {
            var obj = new RealTimeSetupSubCategory
            {
                RemainingSalaryPart = subCat.RemainingSalaryPart
            };
            return obj;
        }
        public static RealTimePeriod Create(PeriodGroup periodGroup)
        {
            // PeriodType is converted by its name via ToString, so members map by name, not by
            // numeric value; a name missing from the target enum throws. A null Period throws
            // NullReferenceException.
            var obj = new RealTimePeriod
            {
                PeriodStart = periodGroup.Period.PeriodStart,
                PeriodEnd = periodGroup.Period.PeriodEnd,
                PeriodType = Enum.Parse<PeriodType>(periodGroup.PeriodType.ToString()),
                PeriodTypeName = periodGroup.PeriodTypeName,
                Planned = periodGroup.Planned,
                Remaining = periodGroup.Remaining
            };
            return obj;
        }
    }
}
