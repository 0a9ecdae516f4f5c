/*
 * Holds one period record in Realm, with its start and end times and its planned and remaining
 * amounts. The period type is stored as a raw integer but read and written through an enum
 * property.
 */
using FenraLin.Database.Models.Enums;
using Realms;
using System;

namespace FenraLin.Database.Models
{
    public class RealTimePeriod : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// The private integer is persisted under the column name PeriodType and backs the public
        /// enum property.
        /// </summary>
        [MapTo("PeriodType")]
        private int _PeriodType { get; set; }

        public string PeriodTypeName { get; set; }
        public DateTimeOffset PeriodStart { get; set; }
        public DateTimeOffset PeriodEnd { get; set; }
        public float Planned { get; set; }
        public float Remaining { get; set; }

        public RealTimePeriod() 
        {
            this.Id = Guid.NewGuid().ToString();
        }

        public PeriodType PeriodType
        {
            // Stored integers that PeriodType does not define read back as Unknown, while the
            // setter stores any value unchanged.
            get { return Enum.IsDefined(typeof(PeriodType), _PeriodType) ? (PeriodType)_PeriodType : PeriodType.Unknown; }
            set => _PeriodType = (int)value;
        }
    }
}
