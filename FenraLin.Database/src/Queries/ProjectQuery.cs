/*
 * Returns every stored project through the shared realm provider with no filtering. The query is
 * labelled with the calling method's class and name for the provider.
 */
using System.Linq;
using System.Reflection;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Queries
{
    public class ProjectQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public ProjectQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        /// <summary>
        /// Only forwards to the base disposal; _realmProvider is left untouched.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<Project> AllProjects()
        {
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<Project>(), MuteProviderRequests, methodName);
        }
    }
}
