/*
 * Defines a Realm-persisted user record keyed by a GUID string created at construction, holding
 * identity, employer and leader fields.
 */
using Realms;

namespace FenraLin.Database.Models
{
    [Preserve(AllMembers = true)]
    public class User : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        public string Id { get; set; }

        [Preserve]
        public string SsoId { get; set; }

        [Preserve]
        public string GivenName { get; set; }

        [Preserve]
        public string SurName { get; set; }

        [Preserve]
        public int ServiceAgencyId { get; set; }

        [Preserve]
        public int EmployerId { get; set; }

        [Preserve]
        public long EmployeeNumber { get; set; }

        [Preserve]
        public bool IsLeader { get; set; }

        [Preserve]
        public User()
        {
            Id = System.Guid.NewGuid().ToString();
        }

        public string GetName()
        {
            // Joins the two names with one space; a null name becomes an empty string, so a
            // missing surname leaves a trailing space.
            return $"{GivenName} {SurName}";
        }
    }
}
