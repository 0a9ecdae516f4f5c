/*
 * Gives access to Project objects through the generic base, which is closed over Project itself.
 */
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Queries
{
    public class ProjectTypeQuery : BaseData<Project>
    {
        public ProjectTypeQuery(RealmProvider realmProvider) : base(realmProvider) { }
    }
}
