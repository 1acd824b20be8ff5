// Stand-in for Android.Content (Context, ContextWrapper, Intent, BroadcastReceiver, dialog click args),
// Android.Content.PM (PackageManager answers from the app's AndroidManifest.xml: package name and the
// application's meta-data) and Android.Content.Res (Resources read colors and strings from the app's
// Resources/values/*.xml when present; ids are named through ResourceIdManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Resources Resources => Resources.Shared;

        public virtual Context ApplicationContext => Application.Context;

        public virtual Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        /// <summary>App-specific external folder: under the app data folder (HOME), in "external/{type}".</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "external", type ?? string.Empty);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        /// <summary>The package attribute of {AppContext.BaseDirectory}/AndroidManifest.xml.</summary>
        public virtual string PackageName => PackageManager.Manifest()?.Root?.Attribute("package")?.Value;

        public virtual PackageManager PackageManager => PackageManager.Shared;

        /// <summary>
        /// Every name except the layout inflater gives null here, unlike Android, which returns a
        /// system service for each name it defines.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == LayoutInflaterService ? LayoutInflater.From(this) : null;

        /// <summary>Starts the activity the intent names (pushed on <see cref="ActivityStack"/>).</summary>
        public virtual void StartActivity(Intent intent) => ActivityStack.Start(intent);

        /// <summary>The activity this context is or wraps, if any.</summary>
        internal Activity FindActivity()
        {
            for (var context = this; context != null; context = (context as ContextWrapper)?.BaseContext)
                if (context is Activity activity)
                    return activity;
            return null;
        }
    }

    public class ContextWrapper : Context
    {
        protected ContextWrapper()
        {
        }

        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        public Context BaseContext { get; }
    }

    /// <summary>Names an activity to start and carries its extras.</summary>
    public class Intent : Java.Lang.Object
    {
        public Intent()
        {
        }

        /// <summary>
        /// The package context is ignored and only the type is kept, unlike Android, which builds
        /// the component name from the context's package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Type ComponentType { get; set; }

        public Bundle Extras { get; set; }

        public Intent PutExtra(string name, string value)
        {
            (Extras ?? (Extras = new Bundle())).PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        /// <summary>-1 positive, -2 negative, -3 neutral.</summary>
        public int Which { get; }
    }

    public enum TrimMemory
    {
        Complete = 80,
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
        MetaData = 128,
    }

    /// <summary>Answers from the app's AndroidManifest.xml (in the app folder).</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Shared = new PackageManager();

        /// <summary>Meta-data values that replace the manifest's, as a build variant's manifest would (host and tests).</summary>
        public static readonly System.Collections.Generic.Dictionary<string, string> MetaDataOverrides = new System.Collections.Generic.Dictionary<string, string>();

        internal static XDocument Manifest()
        {
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(path) ? XDocument.Load(path) : null;
        }

        /// <summary>The application's &lt;meta-data android:name android:value&gt; entries go into MetaData.</summary>
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var info = new ApplicationInfo { PackageName = packageName };
            var application = Manifest()?.Root?.Element("application");
            // The package name is not looked up: this app's manifest is always read, whereas
            // Android throws NameNotFoundException for a package that is not installed.
            if (application != null && flags.HasFlag(PackageInfoFlags.MetaData))
            {
                info.MetaData = new Bundle();
                foreach (var meta in application.Elements("meta-data"))
                    info.MetaData.PutString((string)meta.Attribute(android + "name"), (string)meta.Attribute(android + "value"));
                foreach (var meta in MetaDataOverrides)
                    info.MetaData.PutString(meta.Key, meta.Value);
            }
            return info;
        }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public Bundle MetaData { get; set; }
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        ColorStateList(Color color)
        {
            DefaultColor = color;
        }

        public Color DefaultColor { get; }

        public static ColorStateList ValueOf(Color color) => new ColorStateList(color);

        public override string ToString() => DefaultColor.ToString();
    }

    /// <summary>App resources: colors and strings from Resources/values/*.xml, drawables by name.</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();
        static Dictionary<string, string> colors, strings;

        public Color GetColor(int id)
        {
            if (id == Android.Resource.Color.Transparent)
                return new Color(0, 0, 0, 0);
            var value = ResolveColor(ResourceIdManager.GetName("Color", id));
            // An id with no color gives black here, unlike Android, which throws
            // Resources.NotFoundException.
            return value != null ? Color.ParseColor(value) : Color.Black;
        }

        public Drawable GetDrawable(int id) => new ResourceDrawable { ResourceName = ResourceIdManager.GetName("Drawable", id) ?? ResourceIdManager.GetName("Color", id) };

        /// <summary>Text of a string resource, or null.</summary>
        public static string GetStringValue(string name)
        {
            LoadValues();
            return name != null && strings.TryGetValue(name, out var value) ? value : null;
        }

        static string ResolveColor(string name)
        {
            LoadValues();
            for (int i = 0; name != null && i < 10; i++)
            {
                if (!colors.TryGetValue(name, out var value))
                    return null;
                if (!value.StartsWith("@color/", StringComparison.Ordinal))
                    return value;
                name = value.Substring(7);
            }
            return null;
        }

        static void LoadValues()
        {
            if (colors != null)
                return;
            var c = new Dictionary<string, string>();
            var s = new Dictionary<string, string>();
            var folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "values");
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder, "*.xml"))
                {
                    XDocument doc;
                    try { doc = XDocument.Load(file); }
                    catch { continue; }
                    foreach (var e in doc.Root?.Elements() ?? Enumerable.Empty<XElement>())
                    {
                        var name = (string)e.Attribute("name");
                        if (name == null)
                            continue;
                        if (e.Name.LocalName == "color")
                            c[name] = e.Value.Trim();
                        else if (e.Name.LocalName == "string")
                            s[name] = e.Value;
                    }
                }
            }
            strings = s;
            colors = c;
        }
    }
}
