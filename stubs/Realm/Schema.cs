// Stands in for the Realm package: the default schema list a module initializer fills.
using System;
using System.Collections.Generic;

namespace Realms.Schema
{
    public static class RealmSchema
    {
        internal static readonly List<Type> DefaultTypes = new List<Type>();

        public static void AddDefaultTypes(IEnumerable<Type> types)
        {
            lock (DefaultTypes)
            {
                DefaultTypes.AddRange(types);
            }
        }
    }
}
