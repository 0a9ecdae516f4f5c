/*
 * Models an absence type stored in a Realm database; the resource type is persisted as a raw
 * integer and exposed through a checked enum property.
 */
using System;
using Realms;
using FenraLin.Database.Models.Enums;

namespace FenraLin.Database.Models.Absence
{
    public class EmployeeAbsenceType : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        public int Code { get; set; }
        public string Name { get; set; }
        [MapTo("ResourceType")]
        private int _resourceType { get; set; }
        public DateTimeOffset LastUpdated { get; set; }

        public ResourceType ResourceType
        {
            get
            {
                // Stored numbers that match no ResourceType member read as Undefined rather than
                // as an unnamed enum value.
                if (Enum.IsDefined(typeof(ResourceType), _resourceType))
                    return (ResourceType)_resourceType;
                
                return ResourceType.Undefined;
            }
            set => _resourceType = (int)value;
        }
        
        public EmployeeAbsenceType()
        {
            // New instances get a fresh GUID string as primary key.
            Id = Guid.NewGuid().ToString();
        }
    }
}
