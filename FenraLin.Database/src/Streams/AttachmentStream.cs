/*
 * Publishes the file attachments returned by AttachmentQuery.AllAttachments. The list is reloaded
 * whenever FileAttachment objects are inserted, deleted or modified, and once at start-up through
 * NewData("init").
 */
using System;
using System.Collections.Generic;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using Realms;
using System.Linq;
using System.Reactive.Subjects;

namespace FenraLin.Database.Streams
{
    public class AttachmentStream : BaseStream
    {
        private readonly AttachmentQuery _attachmentQuery;

        /// <summary>
        /// A BehaviorSubject replays its latest value, so late subscribers start from the empty
        /// seed or the last loaded list.
        /// </summary>
        private readonly BehaviorSubject<List<FileAttachment>> _attachments = new BehaviorSubject<List<FileAttachment>>(new List<FileAttachment>());
        public IObservable<List<FileAttachment>> Attachments => _attachments;

        public AttachmentStream(RealmProvider realmProvider, AttachmentQuery attachmentQuery) : base(realmProvider)
        {
            _attachmentQuery = attachmentQuery;
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            // Realm stops delivering notifications once the returned token is disposed, so its
            // lifetime is handed to SubscriptionDisposable.
            realm.All<FileAttachment>().SubscribeForNotifications((sender, changes, error) =>
            {
                if (error != null || changes == null) return;
                if (changes.DeletedIndices.Any() || changes.InsertedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("fileAttachment");
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // The realm and fromSource arguments are not used. Each reload reads through the
                // query and copies the result into a new List with ToList.
                var attachments = _attachmentQuery.AllAttachments();
                this._attachments.OnNext(attachments.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
