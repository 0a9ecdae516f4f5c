// Stands in for the Realm package: the base of every stored model. A woven model keeps its values
// in the store row once managed; any other model keeps them in its own properties.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Realms
{
    public abstract class RealmObjectBase : INotifyPropertyChanged
    {
        internal Realm ManagingRealm;
        internal Row Row;

        protected RealmObjectBase()
        {
            ModelInfo.For(GetType()).CreateLists(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsManaged => ManagingRealm != null;

        public Realm Realm => ManagingRealm;

        protected object GetValue(string propertyName)
        {
            return Row.Values.TryGetValue(propertyName, out var value)
                ? value
                : ModelInfo.For(GetType()).DefaultOf(propertyName);
        }

        protected void SetValue(string propertyName, object value)
        {
            ManagingRealm.Store.EnsureInWrite();
            ManagingRealm.Store.Touch(this);
            Row.Values[propertyName] = value;
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets the primary key of a managed object; it may only be set to the value it has.
        /// </summary>
        protected void SetValueUnique(string propertyName, object value)
        {
            if (!Equals(GetValue(propertyName), value))
                throw new InvalidOperationException($"The primary key '{propertyName}' of a managed object cannot be changed.");
        }

        protected IList<T> GetListValue<T>(string propertyName)
        {
            if (!IsManaged)
                return new List<T>();
            lock (ManagingRealm.Store.Sync)
            {
                if (!Row.Values.TryGetValue(propertyName, out var list))
                    Row.Values[propertyName] = list = new RealmList<T>(ManagingRealm, this);
                return (IList<T>)list;
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public abstract class RealmObject : RealmObjectBase
    {
    }
}
