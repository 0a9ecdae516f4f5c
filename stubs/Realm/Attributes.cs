// Stands in for the Realm package: the attributes the models carry.
using System;

namespace Realms
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class MapToAttribute : Attribute
    {
        public MapToAttribute(string mapping)
        {
            Mapping = mapping;
        }

        public string Mapping { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoredAttribute : Attribute
    {
    }

    /// <summary>
    /// Tells the linker to keep a member; it has no effect on the store.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    /// <summary>
    /// Marks a class whose properties read and write the store through GetValue/SetValue; the
    /// helper copies an unmanaged instance in when it is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WovenAttribute : Attribute
    {
        public WovenAttribute(Type helperType)
        {
            HelperType = helperType;
        }

        public Type HelperType { get; }
    }

    /// <summary>
    /// Marks a stored property of a woven class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WovenPropertyAttribute : Attribute
    {
    }
}
