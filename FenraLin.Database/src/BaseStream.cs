using System;
using System.Reactive.Disposables;
using Realms;

namespace FenraLin.Database
{
    /// <summary>
    /// Base of the streams: Initialize subscribes the subclass to its data on the provider's
    /// Realm, and NewData has it read and publish again. Requests made here are not published.
    /// </summary>
    public abstract class BaseStream : IDisposable
    {
        private readonly RealmProvider _realmProvider;

        protected BaseStream(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        /// <summary>
        /// Holds the notification subscriptions; disposing the stream ends them.
        /// </summary>
        protected CompositeDisposable SubscriptionDisposable { get; } = new CompositeDisposable();

        protected abstract void SubscribeToData(Realm realm);

        protected abstract void UpdateData(Realm realm, string fromSource);

        /// <summary>
        /// Does nothing while the provider is not connected.
        /// </summary>
        protected void Initialize()
        {
            if (_realmProvider.IsConnected)
                _realmProvider.WithRealm(SubscribeToData, true);
        }

        protected void NewData(string fromSource)
        {
            if (_realmProvider.IsConnected)
                _realmProvider.WithRealm(realm => UpdateData(realm, fromSource), true);
        }

        public void Dispose()
        {
            SubscriptionDisposable.Dispose();
        }
    }
}
