/*
 * Returns every stored file attachment by handing the shared realm provider an unfiltered query,
 * labelled with the calling method's class and name.
 */
using System.Linq;
using System.Reflection;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using Realms;

namespace FenraLin.Database.Queries
{
    public class AttachmentQuery : BaseData
    {
        private readonly RealmProvider _realmProvider;

        public AttachmentQuery(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IQueryable<FileAttachment> AllAttachments()
        {
            // The label is worked out from reflection on each call, so it always names the method
            // that is running.
            var methodName = MethodBase.GetCurrentMethod().GetClassAndName();
            return _realmProvider.Readonly(realm => realm.All<FileAttachment>(), MuteProviderRequests, methodName);
        }
    }
}
