// Stand-in for Android.Runtime (GeneratedEnumAttribute, JniHandleOwnership, ResourceIdManager) and
// the framework resource ids of Android.Resource. ResourceIdManager also maps resource ids to names
// and back by reflection over the loaded assemblies' generated-style Resource classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public enum JniHandleOwnership
    {
        TransferLocalRef = 1,
    }

    /// <summary>
    /// Resource table. Kinds are the nested class names of the Resource classes ("Layout", "Id",
    /// "Color", "Drawable", "Menu", "String", ...). The application assembly (the one no other
    /// Resource-bearing assembly references) wins when two assemblies use the same number.
    /// </summary>
    public static class ResourceIdManager
    {
        static readonly object gate = new object();
        static Dictionary<string, Dictionary<string, int>> byName;
        static Dictionary<string, Dictionary<int, string>> byId;
        static readonly Dictionary<string, Dictionary<string, int>> generated = new Dictionary<string, Dictionary<string, int>>();
        static int nextGenerated = 0x7F7F0000;
        static int assemblyCount;

        /// <summary>Called by the generated Resource classes' static constructors; ids are already final here.</summary>
        public static void UpdateIdValues()
        {
        }

        /// <summary>The resource name for an id of the given kind, or null.</summary>
        public static string GetName(string kind, int id)
        {
            lock (gate)
            {
                Load();
                return byId.TryGetValue(kind, out var map) && map.TryGetValue(id, out var name) ? name : null;
            }
        }

        /// <summary>The id for a resource name, or 0. Framework names ("android:id/text1") match Android.Resource.</summary>
        public static int GetId(string kind, string name)
        {
            lock (gate)
            {
                Load();
                if (name.StartsWith("android:", StringComparison.Ordinal))
                    return Framework(kind, name.Substring(8));
                if (byName.TryGetValue(kind, out var map) && map.TryGetValue(name, out var id))
                    return id;
                return generated.TryGetValue(kind, out var gen) && gen.TryGetValue(name, out id) ? id : 0;
            }
        }

        /// <summary>The id for a name, creating one for names no Resource class declares (e.g. "@+id/x" in a layout only).</summary>
        public static int GetOrCreateId(string kind, string name)
        {
            lock (gate)
            {
                var id = GetId(kind, name);
                if (id != 0)
                    return id;
                if (!generated.TryGetValue(kind, out var gen))
                    generated[kind] = gen = new Dictionary<string, int>();
                gen[name] = id = nextGenerated++;
                Add(kind, name, id);
                return id;
            }
        }

        static int Framework(string kind, string name)
        {
            var type = typeof(Android.Resource).GetNestedType(kind, BindingFlags.Public | BindingFlags.IgnoreCase);
            var key = name.Replace("_", "");
            var field = type?.GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => string.Equals(f.Name, key, StringComparison.OrdinalIgnoreCase));
            return field == null ? 0 : (int)field.GetValue(null);
        }

        static readonly Dictionary<Assembly, Type[]> scanned = new Dictionary<Assembly, Type[]>();

        static void Load()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (byName != null && assemblies.Length == assemblyCount)
                return;
            assemblyCount = assemblies.Length;
            foreach (var assembly in assemblies)
            {
                if (scanned.ContainsKey(assembly))
                    continue;
                var name = assembly.GetName().Name;
                if (assembly.IsDynamic || name.StartsWith("System", StringComparison.Ordinal) || name == "mscorlib" || name == "netstandard")
                {
                    scanned[assembly] = Type.EmptyTypes;
                    continue;
                }
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch { types = Type.EmptyTypes; }
                scanned[assembly] = types.Where(t => t.Name == "Resource" && !t.IsNested && t.IsClass).ToArray();
            }

            byName = new Dictionary<string, Dictionary<string, int>>();
            byId = new Dictionary<string, Dictionary<int, string>>();
            var resourceTypes = scanned.Values.SelectMany(t => t).ToList();
            // Application first: an assembly referenced by another Resource-bearing assembly is a library.
            bool IsLibrary(Type t) => resourceTypes.Any(o => o.Assembly != t.Assembly &&
                o.Assembly.GetReferencedAssemblies().Any(r => r.Name == t.Assembly.GetName().Name));
            foreach (var type in resourceTypes.OrderBy(t => t == typeof(Android.Resource) ? 2 : IsLibrary(t) ? 1 : 0))
            {
                foreach (var nested in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                {
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType != typeof(int))
                            continue;
                        int value;
                        try { value = (int)field.GetValue(null); }
                        catch { continue; }
                        Add(nested.Name, field.Name, value);
                    }
                }
            }
            foreach (var kind in generated)
                foreach (var pair in kind.Value)
                    Add(kind.Key, pair.Key, pair.Value);
        }

        static void Add(string kind, string name, int id)
        {
            if (!byName.TryGetValue(kind, out var names))
                byName[kind] = names = new Dictionary<string, int>();
            if (!byId.TryGetValue(kind, out var ids))
                byId[kind] = ids = new Dictionary<int, string>();
            if (!names.ContainsKey(name))
                names[name] = id;
            if (!ids.ContainsKey(id))
                ids[id] = name;
        }
    }
}

namespace Android
{
    /// <summary>Framework resources (android.R). The numbers are this stand-in's own.</summary>
    public sealed class Resource
    {
        public sealed class Color
        {
            public const int Transparent = 0x0106000d;
        }

        public sealed class Layout
        {
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }

        /// <summary>Ids of the views the stand-in builds itself (spinner rows, dialog parts).</summary>
        public sealed class Id
        {
            public const int Text1 = 0x01020014;
            public const int Message = 0x0102000b;
            public const int Title = 0x01020016;
            public const int Button1 = 0x01020019;
            public const int Button2 = 0x0102001a;
            public const int Button3 = 0x0102001b;
            public const int Home = 0x0102002c;
            public const int Content = 0x01020002;
            public const int Edit = 0x01020003;
        }
    }
}
