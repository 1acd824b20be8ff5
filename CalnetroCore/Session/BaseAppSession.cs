using System.Collections.Concurrent;

namespace Calnetro.Core.Session
{
    public interface IAppSession
    {
        void Add(string key, object value);
        T Get<T>(string key);
        void Clear();
    }

    /// <summary>Values kept in memory for the life of the process; a missing key reads as default(T).</summary>
    public class BaseAppSession : IAppSession
    {
        readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();

        public static IAppSession Current { get; } = new BaseAppSession();

        public void Add(string key, object value) => _values[key] = value;

        public T Get<T>(string key) => _values.TryGetValue(key, out var value) && value is T typed ? typed : default(T);

        public void Clear() => _values.Clear();
    }
}
