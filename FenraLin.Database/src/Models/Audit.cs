/*
 * Persists an audit record in Realm with a generated string key, handled flag, description,
 * timestamps and a type stored as a raw int.
 */
using FenraLin.Database.Models.Enums;
using Realms;
using System;

namespace FenraLin.Database.Models
{
    public class Audit : RealmObject
    {
        [PrimaryKey] [Preserve] public string Id { get; set; }
        [Preserve] public bool Handled { get; set; }
        [Preserve] [MapTo("AuditType")] public int _AuditType { get; set; }
        public AuditType AuditType
        {
            // A stored int matching no enum member reads as Undefined instead of an unnamed cast
            // value.
            get => Enum.IsDefined(typeof(AuditType), _AuditType) ? (AuditType)_AuditType : AuditType.Undefined;
            set => _AuditType = (int)value;
        }
        [Preserve] public string Description { get; set; }
        [Preserve] public DateTimeOffset Updated { get; set; }
        [Preserve] public DateTimeOffset Created { get; set; }

        [Preserve]
        public Audit()
        {
            Id = Guid.NewGuid().ToString();
        }
    }
}
