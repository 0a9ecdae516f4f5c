/*
 * Exposes absence types only through the generic base, which is closed over AbsenceType.
 */
using FenraLin.Database.Models;

namespace FenraLin.Database.Queries
{
    public class AbsencesTypeQuery : BaseData<AbsenceType>
    {
        public AbsencesTypeQuery(RealmProvider realmProvider) : base(realmProvider) { }
    }
}
