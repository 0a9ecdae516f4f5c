// Stands in for the Realm package: the list a managed woven object holds; adding an unmanaged
// object to it adds that object to the store.
using System.Collections;
using System.Collections.Generic;

namespace Realms
{
    internal interface IStoredList
    {
        object[] Items { get; }

        void Reset(object[] items);
    }

    internal sealed class RealmList<T> : IList<T>, IStoredList
    {
        private readonly Realm _realm;
        private readonly RealmObjectBase _owner;
        private readonly List<T> _items = new List<T>();

        public RealmList(Realm realm, RealmObjectBase owner)
        {
            _realm = realm;
            _owner = owner;
        }

        public T this[int index]
        {
            get => _items[index];
            set
            {
                Manage(value);
                _items[index] = value;
            }
        }

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        object[] IStoredList.Items => _items.ConvertAll(i => (object)i).ToArray();

        void IStoredList.Reset(object[] items)
        {
            _items.Clear();
            foreach (var item in items)
                _items.Add((T)item);
        }

        public void Add(T item)
        {
            Manage(item);
            _items.Add(item);
        }

        public void Insert(int index, T item)
        {
            Manage(item);
            _items.Insert(index, item);
        }

        public void Clear()
        {
            Change();
            _items.Clear();
        }

        public bool Remove(T item)
        {
            Change();
            return _items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            Change();
            _items.RemoveAt(index);
        }

        public bool Contains(T item) => _items.Contains(item);

        public int IndexOf(T item) => _items.IndexOf(item);

        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The write check passes while a write is open on this store from any thread, and nothing
        /// checks the calling thread, whereas Realm throws when a managed list is used off the
        /// thread of its Realm.
        /// </summary>
        private void Change()
        {
            _realm.Store.EnsureInWrite();
            _realm.Store.Touch(_owner);
        }

        private void Manage(T item)
        {
            Change();
            if (item is RealmObject obj)
                _realm.AddObject(obj, true);
        }
    }
}
