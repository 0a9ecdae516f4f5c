// Stands in for the Realm package: the in-memory data behind every Realm opened on one path, with
// one write at a time, rollback of a write that is not committed, and change notifications sent
// after a commit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Realms
{
    internal sealed class Row
    {
        public RealmObjectBase Object;
        public Dictionary<string, object> Values = new Dictionary<string, object>();
    }

    internal sealed class Table
    {
        public List<Row> Rows = new List<Row>();
        public Dictionary<object, Row> ByKey = new Dictionary<object, Row>();
    }

    internal sealed class RealmStore
    {
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private readonly List<Subscription> _subscriptions = new List<Subscription>();
        private Dictionary<Type, Table> _tables = new Dictionary<Type, Table>();
        private int _writerThread;
        private Write _write;

        public RealmStore(byte[] encryptionKey)
        {
            EncryptionKey = encryptionKey;
        }

        public readonly object Sync = new object();

        public byte[] EncryptionKey { get; }

        public bool InWrite => _write != null;

        public Table TableOf(Type type)
        {
            lock (Sync)
            {
                if (!_tables.TryGetValue(type, out var table))
                    _tables[type] = table = new Table();
                return table;
            }
        }

        public void EnsureInWrite()
        {
            if (!InWrite)
                throw new InvalidOperationException("Cannot modify managed objects outside of a write transaction.");
        }

        public void BeginWrite()
        {
            // Another thread's write is waited for; a second write on this thread could never
            // start, so it fails as it does in Realm.
            if (_writerThread == Environment.CurrentManagedThreadId)
                throw new InvalidOperationException("The Realm is already in a write transaction.");
            _writeLock.Wait();
            _writerThread = Environment.CurrentManagedThreadId;
            lock (Sync)
            {
                _write = new Write { Tables = new Dictionary<Type, Table>(_tables) };
            }
        }

        /// <summary>
        /// Ends the write: a commit notifies the subscriptions whose results changed, anything
        /// else puts the data back as it was when the write began.
        /// </summary>
        public void EndWrite(bool commit)
        {
            var deliveries = new List<Action>();
            lock (Sync)
            {
                var write = _write;
                _write = null;
                if (commit)
                {
                    foreach (var subscription in _subscriptions.ToList())
                    {
                        var delivery = subscription.Evaluate();
                        if (delivery != null)
                            deliveries.Add(delivery);
                    }
                }
                else
                    write.Undo(this);
            }
            _writerThread = 0;
            _writeLock.Release();
            foreach (var delivery in deliveries)
                delivery();
        }

        /// <summary>
        /// Keeps an object's values before a write may change them: done for every object a write
        /// reads from the store or changes through it.
        /// </summary>
        public void Touch(RealmObjectBase obj)
        {
            var write = _write;
            if (write != null && obj.Row != null && !write.Kept.ContainsKey(obj))
                write.Kept[obj] = ModelInfo.For(obj.GetType()).Keep(obj);
        }

        public void Add(Realm realm, RealmObjectBase obj, bool update)
        {
            EnsureInWrite();
            if (obj.IsManaged)
            {
                if (obj.ManagingRealm.Store != this)
                    throw new InvalidOperationException("The object is already managed by another Realm.");
                return;
            }
            var info = ModelInfo.For(obj.GetType());
            var table = TableOf(obj.GetType());
            var key = info.KeyOf(obj);
            Row row = null;
            bool isNew;
            lock (Sync)
            {
                _write.KeepTable(table);
                isNew = key == null || !table.ByKey.TryGetValue(key, out row);
                if (isNew)
                {
                    row = new Row();
                    table.Rows.Add(row);
                    if (key != null)
                        table.ByKey[key] = row;
                }
                else if (!update)
                    throw new InvalidOperationException($"A {obj.GetType().Name} with the primary key '{key}' already exists.");
                else
                    Touch(row.Object);
                row.Object = obj;
                obj.Row = row;
                obj.ManagingRealm = realm;
                _write.Added.Add(obj);
            }
            if (info.Helper != null)
            {
                // The row gets the key at once; the helper copies the other values in, and
                // updating an existing row overwrites every value.
                if (isNew && info.Helper.TryGetPrimaryKeyValue((RealmObject)obj, out var primaryKey))
                    row.Values[info.KeyColumn] = primaryKey;
                info.Helper.CopyToRealm(obj, update, isNew);
                return;
            }
            foreach (var related in info.Related(obj).ToList())
                Add(realm, related, update);
        }

        public void Remove(RealmObjectBase obj)
        {
            EnsureInWrite();
            if (!obj.IsManaged || obj.ManagingRealm.Store != this)
                throw new ArgumentException("The object is not managed by this Realm.");
            var table = TableOf(obj.GetType());
            lock (Sync)
            {
                _write.KeepTable(table);
                // The removed object keeps its Row and ManagingRealm here, so its properties can
                // still be read and set, whereas Realm invalidates a deleted object and throws
                // when it is accessed.
                if (table.Rows.Remove(obj.Row))
                {
                    var key = ModelInfo.For(obj.GetType()).KeyOf(obj);
                    if (key != null)
                        table.ByKey.Remove(key);
                }
            }
        }

        public void RemoveAll(Type type)
        {
            EnsureInWrite();
            var table = TableOf(type);
            lock (Sync)
            {
                _write.KeepTable(table);
                // The objects of the type keep their rows and realm here, as in Remove, whereas
                // Realm invalidates every object it deletes.
                table.Rows = new List<Row>();
                table.ByKey = new Dictionary<object, Row>();
            }
        }

        public List<RealmObjectBase> Read(Table table)
        {
            lock (Sync)
            {
                return table.Rows.Select(r => r.Object).ToList();
            }
        }

        public RealmObjectBase Find(Type type, object key)
        {
            var table = TableOf(type);
            lock (Sync)
            {
                if (!table.ByKey.TryGetValue(ModelInfo.NormalizeKey(key), out var row))
                    return null;
                Touch(row.Object);
                return row.Object;
            }
        }

        public void Subscribe(Subscription subscription)
        {
            Action first;
            lock (Sync)
            {
                first = subscription.Start();
                _subscriptions.Add(subscription);
            }
            // Without a SynchronizationContext the first callback runs here, before Subscribe
            // returns, whereas Realm delivers the first notification asynchronously.
            first();
        }

        public void Unsubscribe(Subscription subscription)
        {
            lock (Sync)
            {
                _subscriptions.Remove(subscription);
            }
        }

        public void Unsubscribe(Realm realm)
        {
            lock (Sync)
            {
                _subscriptions.RemoveAll(s => s.Realm == realm);
            }
        }

        /// <summary>
        /// What an open write needs to undo itself: the tables as they were, the rows of each
        /// table it changed, the objects it added and the values of the objects it touched.
        /// </summary>
        private sealed class Write
        {
            public Dictionary<Type, Table> Tables;
            public readonly Dictionary<Table, (List<Row>, Dictionary<object, Row>)> Rows = new Dictionary<Table, (List<Row>, Dictionary<object, Row>)>();
            public readonly List<RealmObjectBase> Added = new List<RealmObjectBase>();
            public readonly Dictionary<RealmObjectBase, Kept> Kept = new Dictionary<RealmObjectBase, Kept>();

            public void KeepTable(Table table)
            {
                if (!Rows.ContainsKey(table))
                    Rows[table] = (table.Rows.ToList(), new Dictionary<object, Row>(table.ByKey));
            }

            public void Undo(RealmStore store)
            {
                foreach (var obj in Added)
                {
                    obj.ManagingRealm = null;
                    obj.Row = null;
                }
                store._tables = Tables;
                foreach (var table in Rows)
                    (table.Key.Rows, table.Key.ByKey) = table.Value;
                foreach (var kept in Kept.Values)
                {
                    kept.Object.Row = kept.Row;
                    kept.Row.Object = kept.Object;
                    ModelInfo.For(kept.Object.GetType()).Restore(kept);
                }
            }
        }
    }
}
