/*
 * Holds one open Realm and offers three ways to use it. WithRealm runs an action, Readonly returns
 * a value, and Update wraps a delegate in a write transaction that commits or rolls back on its
 * boolean result. Each checks IsConnected first, and after a successful call it publishes the
 * calling member's name on RequestListener unless muted. The realm comes from RealmFactory in
 * Init, which the constructor calls. Dispose closes the realm and disposes the request subject.
 */
using System;
using FenraLin.Database.Extensions;
using Realms;
using Realms.Sync;
using Realms.Sync.Exceptions;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;

namespace FenraLin.Database
{
    public class RealmProvider : IDisposable
    {
        /// <summary>
        /// With no Realm, the null-conditional gives null and ?? yields false. Otherwise the value
        /// is the negation of IsClosed.
        /// </summary>
        public bool IsConnected => !Realm?.IsClosed ?? false;

        public event OnRealmConnectionEvent OnConnectedToRealm;
        public event OnRealmConnectionEvent OnDisconnectedFromRealm;

        public delegate void OnRealmConnectionEvent();

        private Subject<string> _providerRequests = new Subject<string>();
        /// <summary>
        /// Emits the CallerMemberName of each unmuted WithRealm or Readonly call and each committed
        /// Update, so listeners learn which provider method touched the data.
        /// </summary>
        public IObservable<string> RequestListener => _providerRequests;

        public RealmProvider()
        {
            Init("");
        }

		public bool Init(string optionalPath)
		{
			return ConnectToRealm(optionalPath);
		}
		
        protected Realm Realm { get; private set; }

        protected Transaction GetTransaction()
        {
            // Returns null while a write is already open, so a caller can run inside the outer
            // transaction instead of calling BeginWrite again, which Realm rejects during an open
            // write.
            return (Realm?.IsInTransaction ?? false) ? null : Realm.BeginWrite();
        }

        public void WithRealm(Action<Realm> action, bool muteProviderRequests, [CallerMemberName] string providerRequest = null)
        {
            if (!IsConnected)
                throw new Exception($"WithRealm: Not connected to Realm {providerRequest}");

            action(Realm);
            if(!muteProviderRequests)
                _providerRequests.OnNext(providerRequest);
        }

        public T Readonly<T>(Func<Realm, T> func, bool muteProviderRequests, [CallerMemberName] string providerRequest = null)
        {
            if (!IsConnected)
                throw new Exception($"Readonly: Not connected to Realm {providerRequest}");

            var ret = func(Realm);
            if (!muteProviderRequests)
                _providerRequests.OnNext(providerRequest);
            return ret;
        }

        public bool Update(Func<Realm, bool> func, bool muteProviderRequests, [CallerMemberName] string providerRequest = null)
        {
            if (!IsConnected)
                throw new Exception($"Update: Not connected to Realm {providerRequest}");

            // If func throws, disposing the uncommitted transaction rolls it back. A false result
            // rolls back explicitly and publishes nothing.
            using (var transaction = Realm.BeginWrite())
            {
                var success = func(Realm);
                if (success)
                {
                    transaction?.Commit();
                    if (!muteProviderRequests)
                        _providerRequests.OnNext(providerRequest);
                }
                else
                    transaction?.Rollback();
                return success;
            }
        }

        private bool ConnectToRealm(string optionalPath)
		{
			bool success = false;
			try
            {
                // Any exception from opening the realm, including a rethrown key-storage failure
                // from RealmFactory, ends up here as a false return. OnConnectedToRealm is raised
                // after the attempt whatever its outcome.
                success = doConnectToRealm(optionalPath);
			}
			catch(Exception)
            {
            }
			OnConnectedToRealm?.Invoke();
            return success;
        }

        private bool doConnectToRealm(string optionalPath)
        {
            // Reconnecting keeps the request subject, so its listeners still hear after a second Init.
            if (IsConnected)
                DisconnectFromRealm();

            Realm = RealmFactory.GetRealm(optionalPath);

            if (Realm == null)
                throw new Exception("doConnectToRealm: Could not instantiate a realm");

            // Session.Error is a static event, so doDisconnectFromRealm detaches the handler
            // again. Without that, each reconnect would add another subscription.
            Session.Error += HandleRealmErrors;

            return true;
        }

        private void DisconnectFromRealm()
        {
            doDisconnectFromRealm();
            // Raised after the realm is disposed and the property cleared, so handlers already see
            // IsConnected as false.
            OnDisconnectedFromRealm?.Invoke();
        }

        private void doDisconnectFromRealm()
        {
            Session.Error -= HandleRealmErrors;

            Realm?.Dispose();
            Realm = null;
        }

        public void Dispose()
        {
            DisconnectFromRealm();
            // After Dispose, IsConnected is false, so WithRealm, Readonly and Update throw.
            _providerRequests?.Dispose();
            _providerRequests = null;
            GC.SuppressFinalize(this);
        }

        private void HandleRealmErrors(object sender, ErrorEventArgs e)
        {
            SessionException sessionException = null;
            try
            {
                sessionException = (SessionException) e.Exception;
            }
            catch(Exception)
            {
            }

        }
    }

}
