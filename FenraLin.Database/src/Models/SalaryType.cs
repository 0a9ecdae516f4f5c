/*
 * Defines a Realm-persisted salary type keyed by a fresh GUID string. Its resource type is stored
 * as a raw integer column and exposed through a typed property.
 */
using System;
using Realms;
using FenraLin.Database.Models.Enums;

namespace FenraLin.Database.Models
{
    [Preserve(AllMembers = true)]
    public class SalaryType : RealmObject, ITypeSelection
    {
        [PrimaryKey]
        [Preserve]
        public string Id { get; set; }

        [Preserve]
        public int Code { get; set; }

        [Preserve]
        public string Name { get; set; }


        public ResourceType ResourceType
        {
            // A stored integer that matches no ResourceType member reads back as Undefined rather
            // than as an invalid enum value.
            get => Enum.IsDefined(typeof(ResourceType), _resourceType) ? (ResourceType)_resourceType : ResourceType.Undefined;
            set => _resourceType = (int)value;
        }

        [MapTo("ResourceType")]
        [Preserve]
        private int _resourceType { get; set; }

        [Preserve]
        public DateTimeOffset LastUpdated { get; set; }

        [Preserve]
        public SalaryType()
        {
            Id = Guid.NewGuid().ToString();
        }
    }
}
