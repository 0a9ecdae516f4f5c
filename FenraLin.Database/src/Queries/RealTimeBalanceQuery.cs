/*
 * Returns every stored real-time balance through the shared realm provider, labelled with the
 * calling method's class and name.
 */
using System.Linq;
using System.Reflection;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;

namespace FenraLin.Database.Queries
{
    public class RealTimeBalanceQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public RealTimeBalanceQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<RealTimeBalance> All()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            // The full RealTimeBalance set comes back unfiltered; callers apply any narrowing
            // themselves.
            return _realmProvider.Readonly(realm => realm.All<RealTimeBalance>(), MuteProviderRequests, methodName);
        }
    }
}
