// Stands in for the Realm package: the helper protocol a woven model implements.
namespace Realms.Weaving
{
    public interface IRealmObjectHelper
    {
        RealmObjectBase CreateInstance();

        void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults);

        bool TryGetPrimaryKeyValue(RealmObject instance, out object value);
    }
}
