/*
 * Holds one salary registration element that is read from or written to JSON and stored in Realm.
 * Opt-in serialization means only members marked JsonProperty take part. The JSON "id" goes to
 * GroupId, while Id stays a locally generated GUID.
 */
using System;
using Realms;
using Newtonsoft.Json;
using FenraLin.Models;

namespace FenraLin.Database.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    [Realms.Preserve(AllMembers = true)]
    public class SalaryRegistrationElement : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        /// <summary>
        /// Dato id, needed to correctly match elements in collection of elements
        /// </summary>
        [JsonProperty("id")]
        public string GroupId { get; set; }

        /// <summary>
        /// Stored in the Realm column SalaryInputType and exposed in typed form through
        /// ElementType.
        /// </summary>
        [JsonProperty("salaryRegistrationElementType")]
        [MapTo("SalaryInputType")]
        public int _elementType { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("salaryItemElementDescription")]
        public string Description { get; set; }

        [JsonProperty("serviceAgencyId")]
        public int? ServiceAgencyId { get; set; }

        public SalaryInputType ElementType
        {
            // A number that is not defined in SalaryInputType returns Unknown.
            get => System.Enum.IsDefined(typeof(SalaryInputType), _elementType) 
                ? (SalaryInputType)_elementType
                : SalaryInputType.Unknown;
            set => _elementType = (int)value;
        }

        [Realms.Preserve]
        public SalaryRegistrationElement()
        {
            Id = Guid.NewGuid().ToString();
        }
    }
}
