// Stands in for the Realm package: a Realm opened on a configuration. Every Realm opened on the
// same path in this process shares one in-memory store; nothing is written to disk.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Realms
{
    public class RealmConfiguration
    {
        public RealmConfiguration(string optionalPath)
        {
            DatabasePath = optionalPath;
        }

        public string DatabasePath { get; }

        public Type[] ObjectClasses { get; set; }

        public ulong SchemaVersion { get; set; }

        public byte[] EncryptionKey { get; set; }
    }

    public sealed class Realm : IDisposable
    {
        private static readonly Dictionary<string, RealmStore> Stores = new Dictionary<string, RealmStore>();
        private Transaction _transaction;

        private Realm(RealmStore store)
        {
            Store = store;
        }

        internal RealmStore Store { get; }

        public bool IsClosed { get; private set; }

        public bool IsInTransaction => _transaction != null;

        /// <summary>
        /// Opens the store of the configuration's path, creating it empty the first time. A store
        /// made with another encryption key cannot be opened, as an encrypted file could not.
        /// </summary>
        public static Realm GetInstance(RealmConfiguration config)
        {
            lock (Stores)
            {
                if (!Stores.TryGetValue(config.DatabasePath, out var store))
                    Stores[config.DatabasePath] = store = new RealmStore(config.EncryptionKey);
                else if (!(store.EncryptionKey ?? new byte[0]).SequenceEqual(config.EncryptionKey ?? new byte[0]))
                    throw new InvalidOperationException($"Unable to open '{config.DatabasePath}': the encryption key does not match.");
                return new Realm(store);
            }
        }

        public static void DeleteRealm(RealmConfiguration config)
        {
            lock (Stores)
            {
                Stores.Remove(config.DatabasePath);
            }
        }

        public Transaction BeginWrite()
        {
            if (IsInTransaction)
                throw new InvalidOperationException("The Realm is already in a write transaction.");
            Store.BeginWrite();
            return _transaction = new Transaction(this);
        }

        internal void EndWrite(bool commit)
        {
            _transaction = null;
            Store.EndWrite(commit);
        }

        /// <summary>
        /// Adds the object, and the objects it refers to, to the store. With update, an object
        /// whose primary key is already stored takes that row's place; without it, that fails.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            AddObject(obj, update);
            return obj;
        }

        internal void AddObject(RealmObjectBase obj, bool update)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            Store.Add(this, obj, update);
        }

        public void Remove(RealmObjectBase obj)
        {
            Store.Remove(obj);
        }

        public void RemoveRange<T>(IQueryable<T> range) where T : RealmObject
        {
            foreach (var obj in range.ToList())
                Store.Remove(obj);
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            Store.RemoveAll(typeof(T));
        }

        /// <summary>
        /// A live query over the stored objects of a type: each run reads the store as it is then.
        /// </summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            return new RealmResults<T>(this);
        }

        public T Find<T>(string primaryKey) where T : RealmObject
        {
            return (T)Store.Find(typeof(T), primaryKey);
        }

        public T Find<T>(long? primaryKey) where T : RealmObject
        {
            return (T)Store.Find(typeof(T), primaryKey);
        }

        /// <summary>
        /// Closes this Realm: a write it has open is rolled back and its notifications stop.
        /// </summary>
        public void Dispose()
        {
            if (IsClosed)
                return;
            _transaction?.Dispose();
            Store.Unsubscribe(this);
            IsClosed = true;
        }
    }

    public sealed class Transaction : IDisposable
    {
        private Realm _realm;

        internal Transaction(Realm realm)
        {
            _realm = realm;
        }

        public void Commit()
        {
            End(true);
        }

        public void Rollback()
        {
            End(false);
        }

        /// <summary>
        /// Rolls the write back unless it was committed.
        /// </summary>
        public void Dispose()
        {
            End(false);
        }

        private void End(bool commit)
        {
            var realm = _realm;
            _realm = null;
            realm?.EndWrite(commit);
        }
    }
}
