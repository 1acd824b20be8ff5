// Stand-in for the Java.Lang / Java.IO / Java.Util bindings of Mono.Android: the base object of every
// Android type (with the int conversions View.Tag relies on), Java.IO.File and Java.Util.Timer.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of all Android stand-in types. An int (or any .NET value) can travel as one.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(int value) => new Boxed(value);

        public static explicit operator int(Object value) => Convert.ToInt32(((Boxed)value).Value);

        /// <summary>Wraps a .NET value as a Java object (what the adapters hand out as items).</summary>
        internal static Object Wrap(object value) => value == null ? null : value as Object ?? new Boxed(value);
    }

    internal sealed class Boxed : Object
    {
        public readonly object Value;

        public Boxed(object value)
        {
            Value = value;
        }

        public override string ToString() => Value?.ToString();

        public override bool Equals(object obj) => obj is Boxed b ? Equals(Value, b.Value) : Equals(Value, obj);

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public override string ToString() => AbsolutePath;
    }
}

namespace Java.Util
{
    public class Timer : Java.Lang.Object
    {
    }
}
