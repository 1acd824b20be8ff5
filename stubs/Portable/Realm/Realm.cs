// Stand-in for Realm .NET's Realm and RealmConfiguration: an in-memory object store saved as JSON to a file in the app's data folder on every Write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Weaving;

namespace Realms
{
    public class RealmConfiguration
    {
        public RealmConfiguration(string optionalPath = null)
        {
            OptionalPath = optionalPath;
        }

        /// <summary>File name (or path) relative to the app's data folder; null means "default.realm".</summary>
        public string OptionalPath { get; }

        public ulong SchemaVersion { get; set; }
    }

    public class Realm
    {
        static readonly Dictionary<string, Realm> Instances = new Dictionary<string, Realm>();
        static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        readonly object _sync = new object();      // held briefly by every read and change
        readonly object _writeLock = new object(); // held through a Write, so writes from different threads take turns
        readonly string _path;
        // Objects by type full name; types not asked for yet stay as JSON until first use.
        readonly Dictionary<string, List<RealmObject>> _tables = new Dictionary<string, List<RealmObject>>();
        readonly Dictionary<string, JArray> _unread = new Dictionary<string, JArray>();

        Realm(string path)
        {
            _path = path;
            if (!File.Exists(path))
                return;
            using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None })
            {
                foreach (var table in JObject.Load(reader).Properties())
                    _unread[table.Name] = (JArray)table.Value;
            }
        }

        /// <summary>One shared instance per file path.</summary>
        public static Realm GetInstance(RealmConfiguration config)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            var path = Path.Combine(folder, config?.OptionalPath ?? "default.realm");
            lock (Instances)
            {
                if (!Instances.TryGetValue(path, out var realm))
                    Instances[path] = realm = new Realm(path);
                return realm;
            }
        }

        /// <summary>Forgets the open instances, so the next GetInstance reads the file again (a new process in the host and the tests).</summary>
        public static void Reset()
        {
            lock (Instances) Instances.Clear();
        }

        public T Find<T>(string primaryKey) where T : RealmObject
        {
            var key = PrimaryKeyOf(typeof(T));
            if (key == null)
                throw new InvalidOperationException(typeof(T).Name + " has no primary key.");
            lock (_sync)
                return (T)Table(typeof(T)).FirstOrDefault(o => Equals(key.GetValue(o), primaryKey));
        }

        /// <summary>The stored objects themselves (live), as they are when called.</summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (_sync)
                return Table(typeof(T)).Cast<T>().ToList().AsQueryable();
        }

        /// <summary>Runs the changes and commits them: the whole store is written to its file.</summary>
        public void Write(Action action)
        {
            lock (_writeLock)
            {
                action();
                lock (_sync)
                    Save();
            }
        }

        /// <summary>Adds an object, or with update replaces the stored one that has the same primary key.</summary>
        public void Add(RealmObject obj, bool update = false)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            lock (_sync)
            {
                var type = obj.GetType();
                var table = Table(type);
                if (obj.Realm == this && table.Contains(obj))
                    return;

                var woven = type.GetCustomAttribute<WovenAttribute>();
                var helper = woven == null ? null : (IRealmObjectHelper)Activator.CreateInstance(woven.HelperType, true);
                var keyProperty = PrimaryKeyOf(type);
                object key = null;
                if (helper != null)
                    helper.TryGetPrimaryKeyValue(obj, out key);
                else if (keyProperty != null)
                    key = keyProperty.GetValue(obj);

                var existing = keyProperty == null ? null : table.FirstOrDefault(o => Equals(keyProperty.GetValue(o), key));
                if (existing != null && !update)
                    throw new InvalidOperationException("An object of type " + type.Name + " with primary key '" + key + "' already exists.");

                if (helper != null)
                {
                    // A woven object keeps its values in the realm: share the stored object's values, set the key,
                    // then let the woven helper copy the rest in.
                    obj.Values = existing?.Values ?? new Dictionary<string, object>();
                    obj.Realm = this;
                    if (keyProperty != null)
                        obj.Values[keyProperty.Name] = key;
                    helper.CopyToRealm(obj, update, existing == null);
                }
                else
                    obj.Realm = this;

                if (existing == null)
                    table.Add(obj);
                else
                {
                    table[table.IndexOf(existing)] = obj;
                    if (helper == null)
                        existing.Realm = null;
                }
            }
        }

        public void Remove(RealmObject obj)
        {
            lock (_sync)
            {
                if (obj == null || !Table(obj.GetType()).Remove(obj))
                    throw new ArgumentException("The object is not stored in this realm.");
                obj.Realm = null;
            }
        }

        static PropertyInfo PrimaryKeyOf(Type type)
        {
            return type.GetProperties().FirstOrDefault(p => Attribute.IsDefined(p, typeof(PrimaryKeyAttribute), true));
        }

        List<RealmObject> Table(Type type)
        {
            if (_tables.TryGetValue(type.FullName, out var table))
                return table;
            table = new List<RealmObject>();
            if (_unread.Remove(type.FullName, out var rows))
            {
                var woven = type.GetCustomAttribute<WovenAttribute>();
                var helper = woven == null ? null : (IRealmObjectHelper)Activator.CreateInstance(woven.HelperType, true);
                foreach (JObject row in rows)
                {
                    var obj = helper != null ? helper.CreateInstance() : (RealmObject)Activator.CreateInstance(type);
                    obj.Realm = this;
                    if (helper != null)
                        obj.Values = new Dictionary<string, object>();
                    using (var reader = row.CreateReader())
                        Serializer.Populate(reader, obj);
                    table.Add(obj);
                }
            }
            _tables[type.FullName] = table;
            return table;
        }

        void Save()
        {
            var root = new JObject();
            foreach (var rows in _unread)
                root[rows.Key] = rows.Value;
            foreach (var table in _tables)
                root[table.Key] = new JArray(table.Value.Select(o => JObject.FromObject(o, Serializer)));

            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var temp = _path + ".tmp";
            File.WriteAllText(temp, root.ToString(Formatting.Indented));
            File.Move(temp, _path, true);
        }
    }
}
