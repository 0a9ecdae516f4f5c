/*
 * Looks up users in Realm, passing each lookup to the provider's Readonly call with the inherited
 * MuteProviderRequests flag and a reflection-built caller label. Unlike the entry queries, no sync
 * filtering is applied to users.
 */
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using System.Linq;
using System.Reflection;

namespace FenraLin.Database.Queries
{
    public class UserQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public UserQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<User> AllUsers()
        {
            string memberName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly<IQueryable<User>>(
                realm => realm.All<User>(),
                MuteProviderRequests, memberName);
        }

        public User GetUserById(string id)
        {
            string memberName = MethodBase.GetCurrentMethod().GetClassAndName();
            // Find looks the user up by primary key rather than scanning with a predicate.
            return _realmProvider.Readonly<User>(
                realm => realm.Find<User>(id),
                MuteProviderRequests, memberName);
        }

        public User GetUserBySsoId(string ssoId)
        {
            string memberName = MethodBase.GetCurrentMethod().GetClassAndName();
            // FirstOrDefault yields null when no user has this SsoId, and only the first match
            // when several do.
            return _realmProvider.Readonly<User>(
                realm => realm.All<User>().FirstOrDefault(x => x.SsoId == ssoId),
                MuteProviderRequests, memberName);
        }
    }
}
