// Stands in for the Realm package: live query results, change notifications on a query, and the
// collection helpers woven models call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;

namespace Realms
{
    /// <summary>
    /// The root of every query on a Realm. Each run reads the rows as they are at that moment, so
    /// a query may be run again after a write and a loop over it may change the store.
    /// </summary>
    internal sealed class RealmResults<T> : EnumerableQuery<T> where T : RealmObject
    {
        public RealmResults(Realm realm) : base(new Rows(realm))
        {
            Realm = realm;
        }

        public Realm Realm { get; }

        private sealed class Rows : IEnumerable<T>
        {
            private readonly Realm _realm;

            public Rows(Realm realm)
            {
                _realm = realm;
            }

            public IEnumerator<T> GetEnumerator()
            {
                var store = _realm.Store;
                foreach (var obj in store.Read(store.TableOf(typeof(T))))
                {
                    store.Touch(obj);
                    yield return (T)obj;
                }
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    public interface IRealmCollection<out T> : IReadOnlyList<T>
    {
    }

    /// <summary>
    /// Deleted and modified indices refer to the results before the change, inserted and new
    /// modified indices to the results after it.
    /// </summary>
    public class ChangeSet
    {
        internal ChangeSet(int[] insertedIndices, int[] modifiedIndices, int[] newModifiedIndices, int[] deletedIndices)
        {
            InsertedIndices = insertedIndices;
            ModifiedIndices = modifiedIndices;
            NewModifiedIndices = newModifiedIndices;
            DeletedIndices = deletedIndices;
        }

        public int[] InsertedIndices { get; }

        public int[] ModifiedIndices { get; }

        public int[] NewModifiedIndices { get; }

        public int[] DeletedIndices { get; }
    }

    public delegate void NotificationCallbackDelegate<in T>(IRealmCollection<T> sender, ChangeSet changes, Exception error);

    public static class CollectionExtensions
    {
        /// <summary>
        /// Calls back once with no change set for the first results, then after every committed
        /// write that inserted, deleted or modified a result. The callback runs on the
        /// SynchronizationContext current at subscribe time, or else on the committing thread.
        /// </summary>
        public static IDisposable SubscribeForNotifications<T>(this IQueryable<T> results, NotificationCallbackDelegate<T> callback) where T : RealmObject
        {
            var root = new RootFinder();
            root.Visit(results.Expression);
            if (root.Realm == null)
                throw new ArgumentException("Notifications are only available on queries of a Realm.", nameof(results));
            var subscription = new Subscription<T>(root.Realm, results, callback);
            root.Realm.Store.Subscribe(subscription);
            return subscription;
        }

        /// <summary>
        /// Adds the items of an unmanaged list to the managed list of a woven object.
        /// </summary>
        public static void PopulateCollection<T>(ICollection<T> source, ICollection<T> target, bool update, bool skipDefaults)
        {
            if (source == null)
                return;
            foreach (var item in source.ToList())
                target.Add(item);
        }

        private sealed class RootFinder : ExpressionVisitor
        {
            public Realm Realm { get; private set; }

            protected override Expression VisitConstant(ConstantExpression node)
            {
                var type = node.Value?.GetType();
                if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(RealmResults<>))
                    Realm = (Realm)type.GetProperty(nameof(RealmResults<RealmObject>.Realm)).GetValue(node.Value);
                return node;
            }
        }
    }

    internal abstract class Subscription : IDisposable
    {
        protected Subscription(Realm realm)
        {
            Realm = realm;
            Context = SynchronizationContext.Current;
        }

        public Realm Realm { get; }

        protected SynchronizationContext Context { get; }

        protected bool Disposed { get; private set; }

        /// <summary>
        /// Reads the first results and returns the first call.
        /// </summary>
        public abstract Action Start();

        /// <summary>
        /// Reads the results again and returns the call that reports the change, or null when
        /// nothing changed.
        /// </summary>
        public abstract Action Evaluate();

        public void Dispose()
        {
            Disposed = true;
            Realm.Store.Unsubscribe(this);
        }

        protected Action Deliver(Action call)
        {
            Action guarded = () =>
            {
                if (!Disposed)
                    call();
            };
            var context = Context;
            return context == null ? guarded : () => context.Post(_ => guarded(), null);
        }
    }

    internal sealed class Subscription<T> : Subscription where T : RealmObject
    {
        private readonly IQueryable<T> _query;
        private readonly NotificationCallbackDelegate<T> _callback;
        private List<object> _rows = new List<object>();
        private List<Kept> _values = new List<Kept>();

        public Subscription(Realm realm, IQueryable<T> query, NotificationCallbackDelegate<T> callback) : base(realm)
        {
            _query = query;
            _callback = callback;
        }

        public override Action Start()
        {
            var items = Read(out var error);
            var sender = new Snapshot(items ?? new List<T>());
            return Deliver(() => _callback(sender, null, error));
        }

        public override Action Evaluate()
        {
            var oldRows = _rows;
            var oldValues = _values;
            var items = Read(out var error);
            if (items == null)
                return Deliver(() => _callback(new Snapshot(new List<T>()), null, error));

            var oldIndex = new Dictionary<object, int>();
            for (var i = 0; i < oldRows.Count; i++)
                oldIndex[oldRows[i]] = i;
            var newSet = new HashSet<object>(_rows);
            var deleted = Enumerable.Range(0, oldRows.Count).Where(i => !newSet.Contains(oldRows[i])).ToArray();
            var inserted = Enumerable.Range(0, _rows.Count).Where(j => !oldIndex.ContainsKey(_rows[j])).ToArray();
            var newModified = Enumerable.Range(0, _rows.Count)
                .Where(j => oldIndex.TryGetValue(_rows[j], out var i) && !ModelInfo.For(items[j].GetType()).Same(oldValues[i], items[j]))
                .ToArray();
            if (deleted.Length == 0 && inserted.Length == 0 && newModified.Length == 0)
                return null;
            var modified = newModified.Select(j => oldIndex[_rows[j]]).ToArray();
            var changes = new ChangeSet(inserted, modified, newModified, deleted);
            var sender = new Snapshot(items);
            return Deliver(() => _callback(sender, changes, null));
        }

        private List<T> Read(out Exception error)
        {
            error = null;
            try
            {
                var items = _query.ToList();
                _rows = items.Select(i => (object)i.Row ?? i).ToList();
                _values = items.Select(i => ModelInfo.For(i.GetType()).Keep(i)).ToList();
                return items;
            }
            catch (Exception e)
            {
                error = e;
                return null;
            }
        }

        private sealed class Snapshot : IRealmCollection<T>
        {
            private readonly List<T> _items;

            public Snapshot(List<T> items)
            {
                _items = items;
            }

            public T this[int index] => _items[index];

            public int Count => _items.Count;

            public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
