/*
 * Reads absence types from the realm. Each method builds a label from its own reflection info,
 * then hands the shared provider a query over AbsenceType, the inherited MuteProviderRequests
 * value and that label. It returns whatever the provider gives back.
 */
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using Realms;
using System.Linq;
using System.Reflection;

namespace FenraLin.Database.Queries
{
    public class AbsenceTypeQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public AbsenceTypeQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<AbsenceType> All()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<AbsenceType>(), MuteProviderRequests, methodName);
        }

        public bool AnyCompanyAbsence()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // Any stops at the first absence type whose stored group value is 5; an empty table or
            // no match gives false.
            return _realmProvider.Readonly(realm => realm.All<AbsenceType>().Any(x => x._Group == 5), MuteProviderRequests, methodName);
        }
    }
}
