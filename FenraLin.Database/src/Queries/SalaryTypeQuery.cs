/*
 * Relies entirely on the generic base, which receives the provider.
 */
using FenraLin.Database.Models;

namespace FenraLin.Database.Queries
{
    public class SalaryTypeQuery : BaseData<SalaryType>
    {
        public SalaryTypeQuery(RealmProvider realmProvider) : base(realmProvider) { }
    }
}
