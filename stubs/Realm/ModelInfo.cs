// Stands in for the Realm package: what the store reads from a model class (its primary key and
// its stored members), found by reflection where the real package has a generated schema.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Realms.Weaving;

namespace Realms
{
    internal sealed class Kept
    {
        public RealmObjectBase Object;
        public Row Row;
        public object Copy;
        public Dictionary<string, object> Values;
        public (object List, object[] Items)[] Lists;
    }

    internal sealed class ModelInfo
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly ConcurrentDictionary<Type, ModelInfo> Cache = new ConcurrentDictionary<Type, ModelInfo>();

        private readonly PropertyInfo _primaryKey;
        private readonly Dictionary<string, Type> _columns;
        private readonly FieldInfo[] _fields;
        private readonly FieldInfo[] _listFields;
        private static readonly (object, object[])[] NoLists = new (object, object[])[0];
        private static readonly Func<object, object> Clone = (Func<object, object>)Delegate.CreateDelegate(
            typeof(Func<object, object>), typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic));

        private ModelInfo(Type type)
        {
            var properties = type.GetProperties(Members);
            _primaryKey = properties.FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute)));
            var woven = type.GetCustomAttribute<WovenAttribute>();
            if (woven != null)
            {
                // A woven model reads its stored values by column name: the MapTo name, or else
                // the property name.
                Helper = (IRealmObjectHelper)Activator.CreateInstance(woven.HelperType, true);
                _columns = properties
                    .Where(p => p.IsDefined(typeof(WovenPropertyAttribute)))
                    .ToDictionary(p => p.GetCustomAttribute<MapToAttribute>()?.Mapping ?? p.Name, p => p.PropertyType);
            }
            else
            {
                // Any other model keeps its values in auto-properties; each one not marked Ignored
                // is stored, through its backing field.
                _fields = properties
                    .Where(p => !p.IsDefined(typeof(IgnoredAttribute)))
                    .Select(p => type.GetField("<" + p.Name + ">k__BackingField", Members))
                    .Where(f => f != null)
                    .ToArray();
                _listFields = _fields.Where(f => IsList(f.FieldType)).ToArray();
            }
        }

        public IRealmObjectHelper Helper { get; }

        public static ModelInfo For(Type type) => Cache.GetOrAdd(type, t => new ModelInfo(t));

        /// <summary>
        /// Gives every list auto-property of a model without weaving an empty list, as the weaver
        /// would.
        /// </summary>
        public void CreateLists(RealmObjectBase obj)
        {
            if (_fields == null)
                return;
            foreach (var field in _listFields)
            {
                if (field.GetValue(obj) == null)
                    field.SetValue(obj, Activator.CreateInstance(typeof(List<>).MakeGenericType(field.FieldType.GetGenericArguments())));
            }
        }

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>);

        public object DefaultOf(string column)
        {
            var type = _columns[column];
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// The primary key of an object as the store indexes it: integers as long, null when the
        /// class has none.
        /// </summary>
        public object KeyOf(RealmObjectBase obj)
        {
            if (_primaryKey == null)
                return null;
            object value;
            if (Helper != null)
                Helper.TryGetPrimaryKeyValue((RealmObject)obj, out value);
            else
                value = _primaryKey.GetValue(obj);
            return NormalizeKey(value);
        }

        public static object NormalizeKey(object key)
        {
            switch (key)
            {
                case null:
                    return NullKey;
                case int i:
                    return (long)i;
                case short s:
                    return (long)s;
                case byte b:
                    return (long)b;
                default:
                    return key;
            }
        }

        public static readonly object NullKey = new object();

        public string KeyColumn => _primaryKey == null ? null : _primaryKey.GetCustomAttribute<MapToAttribute>()?.Mapping ?? _primaryKey.Name;

        /// <summary>
        /// The related objects of a model without weaving, which are added to the store with it.
        /// </summary>
        public IEnumerable<RealmObject> Related(RealmObjectBase obj)
        {
            if (_fields == null)
                yield break;
            foreach (var field in _fields)
            {
                if (field.GetValue(obj) is RealmObject related)
                    yield return related;
            }
            foreach (var field in _listFields)
            {
                foreach (var item in ((IEnumerable)field.GetValue(obj)).OfType<RealmObject>())
                    yield return item;
            }
        }

        /// <summary>
        /// Records an object's stored values: a shallow copy of a model without weaving, the row's
        /// values of a woven one, and the items of its lists.
        /// </summary>
        public Kept Keep(RealmObjectBase obj)
        {
            var kept = new Kept { Object = obj, Row = obj.Row, Lists = NoLists };
            if (_fields != null)
            {
                kept.Copy = Clone(obj);
                if (_listFields.Length > 0)
                    kept.Lists = _listFields.Select(f => f.GetValue(obj)).Select(l => (l, ItemsOf(l))).ToArray();
            }
            else
            {
                kept.Values = new Dictionary<string, object>(obj.Row.Values);
                kept.Lists = kept.Values.Values.Where(IsListValue).Select(l => (l, ItemsOf(l))).ToArray();
            }
            return kept;
        }

        /// <summary>
        /// Puts back the values an object had when they were kept.
        /// </summary>
        public void Restore(Kept kept)
        {
            if (_fields != null)
            {
                foreach (var field in _fields)
                    field.SetValue(kept.Object, field.GetValue(kept.Copy));
            }
            else
                kept.Object.Row.Values = new Dictionary<string, object>(kept.Values);
            foreach (var (list, items) in kept.Lists)
            {
                if (list is IStoredList stored)
                {
                    stored.Reset(items);
                    continue;
                }
                var plain = (IList)list;
                plain.Clear();
                foreach (var item in items)
                    plain.Add(item);
            }
        }

        /// <summary>
        /// Whether an object still has the values that were kept: related objects count as the
        /// same while they stand for the same row.
        /// </summary>
        public bool Same(Kept kept, RealmObjectBase obj)
        {
            var now = _fields != null
                ? _fields.Select(f => (f.GetValue(kept.Copy), f.GetValue(obj)))
                : _columns.Keys.Select(c => (Column(kept.Values, c), Column(obj.Row.Values, c)));
            return now.All(v => IsListValue(v.Item1) || IsListValue(v.Item2) || SameValue(v.Item1, v.Item2))
                && kept.Lists.All(l => ItemsOf(l.List).SequenceEqual(l.Items, RowComparer.Instance));
        }

        private static bool IsListValue(object value) => value is IStoredList || value is IList && !(value is byte[]);

        private static object[] ItemsOf(object list) => list is IStoredList stored ? stored.Items : ((IList)list).Cast<object>().ToArray();

        private static object Column(Dictionary<string, object> values, string column) => values.TryGetValue(column, out var v) ? v : null;

        private static bool SameValue(object a, object b)
        {
            if (a is byte[] x && b is byte[] y)
                return x.SequenceEqual(y);
            return RowComparer.Instance.Equals(a, b);
        }

        private sealed class RowComparer : IEqualityComparer<object>
        {
            public static readonly RowComparer Instance = new RowComparer();

            public new bool Equals(object a, object b) => object.Equals(RowOf(a), RowOf(b));

            public int GetHashCode(object obj) => RowOf(obj)?.GetHashCode() ?? 0;

            private static object RowOf(object value) => value is RealmObjectBase obj ? (object)obj.Row ?? obj : value;
        }
    }
}
