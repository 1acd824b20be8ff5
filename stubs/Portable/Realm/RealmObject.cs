// Stand-in for Realm .NET's RealmObject (with the accessors woven classes call), RealmInteger<T> and the Realm attributes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Realms
{
    public class RealmObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The realm that stores this object; null while unmanaged.</summary>
        internal Realm Realm;

        /// <summary>Where a managed woven object keeps its property values (shared by the objects of one row).</summary>
        internal Dictionary<string, object> Values;

        protected RealmObject()
        {
            // Realm fills getter-only list properties (e.g. IList<string> Ids { get; }): give them an empty list.
            foreach (var p in GetType().GetProperties().Where(p => !p.CanWrite && p.PropertyType.IsGenericType
                && p.PropertyType.GetGenericTypeDefinition() == typeof(IList<>)))
            {
                var field = p.DeclaringType.GetField("<" + p.Name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null && field.GetValue(this) == null)
                    field.SetValue(this, Activator.CreateInstance(typeof(List<>).MakeGenericType(p.PropertyType.GetGenericArguments())));
            }
        }

        protected bool IsManaged => Realm != null;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        T GetValue<T>(string propertyName)
        {
            return Values.TryGetValue(propertyName, out var value) && value != null ? (T)value : default(T);
        }

        void SetValue(string propertyName, object value)
        {
            Values[propertyName] = value;
            RaisePropertyChanged(propertyName);
        }

        protected string GetStringValue(string propertyName) => GetValue<string>(propertyName);

        protected void SetStringValue(string propertyName, string value) => SetValue(propertyName, value);

        /// <summary>Sets a primary key; a stored key cannot be changed to another value.</summary>
        protected void SetStringValueUnique(string propertyName, string value)
        {
            var current = GetStringValue(propertyName);
            if (current != null && current != value)
                throw new InvalidOperationException("The primary key of a managed object cannot be changed.");
            SetValue(propertyName, value);
        }

        protected DateTimeOffset? GetNullableDateTimeOffsetValue(string propertyName) => GetValue<DateTimeOffset?>(propertyName);

        protected void SetNullableDateTimeOffsetValue(string propertyName, DateTimeOffset? value) => SetValue(propertyName, value);

        protected RealmInteger<T>? GetNullableRealmIntegerValue<T>(string propertyName) where T : struct
            => GetValue<RealmInteger<T>?>(propertyName);

        protected void SetNullableRealmIntegerValue<T>(string propertyName, RealmInteger<T>? value) where T : struct
            => SetValue(propertyName, value);

        protected RealmInteger<T> GetRealmIntegerValue<T>(string propertyName) where T : struct
            => GetValue<RealmInteger<T>>(propertyName);

        protected void SetRealmIntegerValue<T>(string propertyName, RealmInteger<T> value) where T : struct
            => SetValue(propertyName, value);
    }

    /// <summary>An integer stored in a realm; converts to and from its number.</summary>
    public struct RealmInteger<T> where T : struct
    {
        readonly T _value;

        public RealmInteger(T value)
        {
            _value = value;
        }

        public static implicit operator RealmInteger<T>(T value) => new RealmInteger<T>(value);

        public static implicit operator T(RealmInteger<T> value) => value._value;

        public override string ToString() => _value.ToString();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>Keeps members from the linker; nothing to do here.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    public static class TypeInfoHelper
    {
        public static TypeInfo GetInfo<T>() => typeof(T).GetTypeInfo();
    }
}

namespace Realms.Weaving
{
    /// <summary>Marks a woven class and names its helper, which Realm uses to create it and copy values in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WovenAttribute : Attribute
    {
        public WovenAttribute(Type helperType)
        {
            HelperType = helperType;
        }

        public Type HelperType { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class WovenPropertyAttribute : Attribute
    {
    }

    public interface IRealmObjectHelper
    {
        RealmObject CreateInstance();

        void CopyToRealm(RealmObject instance, bool update, bool skipDefaults);

        bool TryGetPrimaryKeyValue(RealmObject instance, out object value);
    }
}
