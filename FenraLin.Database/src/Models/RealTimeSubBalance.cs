using System;
using System.Linq;

#pragma warning disable CS1591
namespace FenraLin.Database.Models
{
    using System;
    using System.Diagnostics;
    using Realms;
    using FenraLin.Database.Models.Enums;

#pragma warning disable CS8618
    /// <summary>
    /// Preserve on every member stops the linker from stripping properties that Realm reaches only
    /// through reflection.
    /// </summary>
    [Preserve(AllMembers = true, Conditional = false)]
    public class RealTimeSubBalance : RealmObject
    {
        /// <summary>
        /// Realm primary key: it must be unique across stored RealTimeSubBalance objects, and the
        /// constructor fills it so a new object never arrives with a null key.
        /// </summary>
        [PrimaryKey]
        [Preserve]
        public string Id { get; set; }

        [Preserve]
        public int SetupPayrollTypeId { get; set; }

        /// <summary>
        /// Gets or sets type ov SubBalance used when fetching timebalances for employees.
        /// </summary>
        [MapTo("SubBalanceType")]
        [Preserve]
        private int _SubBalanceType { get; set; }

        /// <summary>
        /// Gets or sets type ov SubBalance used when fetching timebalances for employees.
        /// </summary>
        public SubBalanceType SubBalanceType
        {
            // Stored values outside the enum's defined members, such as codes written by a newer
            // server, read back as ConfigurationBased instead of an undefined enum value; the
            // stored int itself is left unchanged until set again.
            get => Enum.IsDefined(typeof(SubBalanceType), _SubBalanceType) ? (SubBalanceType)_SubBalanceType : SubBalanceType.ConfigurationBased;
            set => _SubBalanceType = (int)value;
        }

        [Preserve]
        public string SubBalanceTypeName { get; set; }

        /// <summary>
        /// Gets or sets custommer specific name for the payroll type chosen by the employee (set in WEB)
        /// If CustomerSpecificName is empty - use SubBalanceTypeName instead.
        /// </summary>
        [Preserve]
        public string CustomerSpecificName { get; set; }

        /// <summary>
        /// Gets or sets planned total time (from employment or period limit).
        /// The value is affected by SubBalanceType and employment (or period limit) data in WEB.
        /// </summary>
        [Preserve]
        public float TotalPlanned { get; set; }

        /// <summary>
        /// Gets or sets remaining total time.
        /// </summary>
        [Preserve]
        public float TotalRemaining { get; set; }

        /// <summary>
        /// Gets or sets start date from attendance settings (or period limit).
        /// The SubBalance is shown at soonest the MinStartDate
        /// </summary>
        [Preserve]
        public DateTimeOffset? MinStartDate { get; set; }

        /// <summary>
        /// Gets or sets end date from attendance settings (or period limit).
        /// The SubBalance is shown at latest the MaxEndDate
        /// </summary>
        [Preserve]
        public DateTimeOffset? MaxEndDate { get; set; }

        /// <summary>
        /// Gets or sets BalanceUnit.
        /// 0 = days
        /// 1 = minutes.
        /// </summary>
        [Preserve]
        public int BalanceUnit { get; set; }

        /// <summary>
        /// Gets or sets name for BalanceUnit.
        /// </summary>
        [Preserve]
        public string BalanceUnitName { get; set; }

        /// <summary>
        /// Realm link to another object; it may be null when no setup sub-category is linked.
        /// </summary>
        [Preserve]
        public RealTimeSetupSubCategory RealTimeSetupSubCategory { get; set; }

        [Preserve]
        public RealTimeSubBalance()
        {
            // Every construction, including Realm materialising a stored object, runs this; a
            // value already stored in the database takes the place of the generated id.
            Id = Guid.NewGuid().ToString();
        }
    }
#pragma warning restore CS8618
}
#pragma warning restore CS1591
