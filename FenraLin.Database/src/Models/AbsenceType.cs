using FenraLin.Database.Models.Enums;
using System;
using Realms;

namespace FenraLin.Database.Models
{
    /// <summary>
    /// Local absence type used by the selection window through ITypeSelection; it has no JSON
    /// mapping.
    /// </summary>
    public class AbsenceType : RealmObject, ITypeSelection
    {
        /// <summary>
        /// Unique Guid
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public int AbsenceCode { get; set; }

        [MapTo("Group")]
        public int _Group { get; set; }

        public string Name { get; set; }

        [MapTo("ResourceType")]
        private int _ResourceType { get; set; }
        public DateTimeOffset LastUpdated { get; set; }

        public AbsenceType()
        {
            // Each new instance receives its own Guid primary key at construction, the same as
            // AbsenceRegistrationElement.
            this.Id = Guid.NewGuid().ToString(); 
        }

        /// <summary>
        /// Order resource type enum (Realm use only)
        /// </summary>
        public ResourceType ResourceType
        {
            // An unknown stored number reads as ResourceType.Undefined; since the int defaults to
            // 0, a record never assigned a value reads as whatever member 0 is.
            get =>
                    Enum.IsDefined(typeof(ResourceType), _ResourceType)
                        ? (ResourceType)_ResourceType
                        : ResourceType.Undefined;
            set => _ResourceType = (int)value;
        }

        /// <summary>
        /// Absence group enum (Realm use only)
        /// </summary>
        public AbsenceGroup Group
        {
            // Unknown group numbers fall back to AbsenceGroup.Undefined instead of producing an
            // undefined enum value.
            get =>
                    Enum.IsDefined(typeof(AbsenceGroup), _Group)
                        ? (AbsenceGroup)_Group
                        : AbsenceGroup.Undefined;
            set => _Group = (int)value;
        }

        /// <summary>
        /// - this property added because it is necessary for the selection command (ShowSelectWindowCommand)
        /// - get property returns the value of'AbsenceCode' property (see ITypeSelection)
        /// </summary>
        [Realms.Ignored]
        public int Code
        {
            // Code is an alias of AbsenceCode kept outside Realm, so writing either one changes
            // the same stored value.
            get => AbsenceCode;
            set => AbsenceCode = value;
        }
    }
}
