/*
 * Gives read-only access to every stored object of one Realm type by running realm.All<T>()
 * through the shared RealmProvider.
 */
using System.Linq;
using Realms;
using System.Reflection;
using FenraLin.Database.Extensions;

namespace FenraLin.Database
{
	public abstract class BaseData<T> : BaseData where T : RealmObject
	{
		protected readonly RealmProvider RealmProvider;

		public BaseData(RealmProvider realmProvider)
		{
			RealmProvider = realmProvider;
		}
        public virtual IQueryable<T> All()
        {
            // Label of this method, handed to Readonly along with the MuteProviderRequests flag.
            var method = System.Reflection.MethodBase.GetCurrentMethod().GetClassAndName();

                return RealmProvider.Readonly(
                    realm => realm.All<T>(), 
					MuteProviderRequests, method
				);
        }
	}
}
