/*
 * Realm-stored salary type whose resource type is persisted as a private integer in the
 * "ResourceType" column. Callers use the enum-typed property that wraps it.
 */
using FenraLin.Database.Models.Enums;
using Newtonsoft.Json;
using Realms;
using System;

namespace FenraLin.Database.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class EmployeeSalaryType : RealmObject
    {
        [PrimaryKey]
        [JsonProperty]
        public string Id { get; set; }
        [JsonProperty]
        public int Code { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        /// <summary>
        /// With opt-in serialization, JSON reads and writes this raw integer, never the enum
        /// property.
        /// </summary>
        [JsonProperty]
        [MapTo("ResourceType")]
        private int _resourceType { get; set; }
        [JsonProperty]
        public DateTimeOffset LastUpdated { get; set; }

        public EmployeeSalaryType()
        {
            Id = Guid.NewGuid().ToString();
        }

        public ResourceType ResourceType
        {
            // Integers not defined in the enum, such as unknown codes, read back as Undefined; the
            // setter stores any cast value as is.
            get => Enum.IsDefined(typeof(ResourceType), _resourceType) ? (ResourceType)_resourceType : ResourceType.Undefined;
            set => _resourceType = (int)value;
        }
    }
}
