// Stand-in for Android.Views.LayoutInflater: builds views from the app's layout XML in
// {AppContext.BaseDirectory}/Resources/layout/{name}.xml (name from the layout id through ResourceIdManager).
// Element names are short class names in Android.Widget / Android.Views / Android.Webkit, or full class names
// matched case-insensitively against the loaded assemblies' types. Reads android:id, text, hint, visibility,
// orientation, inputType, layout_width/height; handles <include layout="@layout/x"/> and <merge>.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly ConcurrentDictionary<string, XElement> layouts = new ConcurrentDictionary<string, XElement>();
        static readonly ConcurrentDictionary<string, Type> viewTypes = new ConcurrentDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>Raised for each view this inflater creates, with its XML attributes (before its children are added).</summary>
        public event Action<View, IAttributeSet> ViewCreated;

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Returns root when attaching to it, else the inflated view.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = LoadLayout(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root);
                return root;
            }
            var view = CreateViewFromElement(element);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        static XElement LoadLayout(int resource)
        {
            // Unlike Android, which inflates its own framework layout for this id, this stub
            // returns a bare TextView that carries only the id text1.
            if (resource == Android.Resource.Layout.SimpleSpinnerDropDownItem)
                return new XElement("TextView", new XAttribute(AndroidNs + "id", "@android:id/text1"));
            var name = ResourceIdManager.GetName("Layout", resource)
                ?? throw new InflateException("Unknown layout resource id " + resource);
            return LoadLayout(name);
        }

        static XElement LoadLayout(string name) => layouts.GetOrAdd(name, n =>
        {
            var path = FindResourceFile("layout", n) ?? throw new InflateException("Layout file not found: Resources/layout/" + n + ".xml");
            return XDocument.Load(path).Root;
        });

        /// <summary>Resources/{folder}/{name}.xml under the app folder (exact name first, then ignoring case).</summary>
        internal static string FindResourceFile(string folder, string name)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
            var path = Path.Combine(dir, name + ".xml");
            if (File.Exists(path))
                return path;
            if (!Directory.Exists(dir))
                return null;
            return Directory.GetFiles(dir, "*.xml").FirstOrDefault(f =>
                string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        View CreateViewFromElement(XElement element)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var type = ResolveViewType(name);
            var attrs = new XmlAttributeSet(element);
            View view;
            try
            {
                // This stub tries the one-argument (Context) constructor first and applies
                // attributes afterwards in ApplyAttributes. Android always calls the (Context,
                // AttributeSet) constructor, so a view that reads its attributes there sees them
                // here only when it has no (Context) constructor.
                var withContext = type.GetConstructor(new[] { typeof(Context) });
                view = withContext != null
                    ? (View)withContext.Invoke(new object[] { Context })
                    : (View)(type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) })
                        ?? throw new InflateException(type.FullName + " has no (Context) or (Context, IAttributeSet) constructor"))
                        .Invoke(new object[] { Context, attrs });
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Error inflating class " + name + ": " + e.InnerException?.Message, e.InnerException);
            }
            ApplyAttributes(view, element);
            ViewCreated?.Invoke(view, attrs);
            if (view is ViewGroup group)
                InflateChildren(element, group);
            return view;
        }

        void InflateChildren(XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    // Android gives focus to the enclosing view for a requestFocus tag; this stub
                    // skips the tag and changes no focus.
                    case "requestFocus":
                        break;
                    case "include":
                        var layout = (string)child.Attribute("layout") ?? throw new InflateException("<include> without layout");
                        var included = LoadLayout(layout.Substring(layout.IndexOf('/') + 1));
                        if (included.Name.LocalName == "merge")
                        {
                            InflateChildren(included, parent);
                            break;
                        }
                        var includedView = CreateViewFromElement(included);
                        ApplyAttributes(includedView, child);
                        parent.AddView(includedView);
                        break;
                    default:
                        parent.AddView(CreateViewFromElement(child));
                        break;
                }
            }
        }

        static void ApplyAttributes(View view, XElement element)
        {
            string Attr(string name) => (string)element.Attribute(AndroidNs + name);

            var id = Attr("id");
            if (id != null)
                view.Id = ParseId(id);
            var text = Attr("text");
            if (text != null && view is TextView textView)
                textView.Text = ResolveText(text);
            var hint = Attr("hint");
            if (hint != null)
            {
                if (view is TextView hinted)
                    hinted.Hint = ResolveText(hint);
                else if (view is Android.Support.Design.Widget.TextInputLayout layout)
                    layout.Hint = ResolveText(hint);
            }
            switch (Attr("visibility"))
            {
                case "visible": view.Visibility = ViewStates.Visible; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
                case "gone": view.Visibility = ViewStates.Gone; break;
            }
            var orientation = Attr("orientation");
            if (orientation != null && view is LinearLayout linear)
                linear.Orientation = orientation == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            var inputType = Attr("inputType");
            if (inputType != null && view is TextView typed)
                typed.InputType = ParseInputType(inputType);
            var width = Attr("layout_width");
            var height = Attr("layout_height");
            // This stub sets layout params whenever either size is given, on an inflated root as
            // well, and a missing size becomes wrap_content. Android throws when layout_width or
            // layout_height is missing, and gives a root inflated without a parent root no layout
            // params.
            if (width != null || height != null)
                view.LayoutParameters = new ViewGroup.MarginLayoutParams(ParseSize(width), ParseSize(height));
        }

        /// <summary>"@+id/name", "@id/name" or "@android:id/name" to an id (created when no Resource class has it).</summary>
        internal static int ParseId(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            if (value.StartsWith("@android:id/", StringComparison.Ordinal))
                return ResourceIdManager.GetId("Id", "android:" + value.Substring(12));
            return ResourceIdManager.GetOrCreateId("Id", value.Substring(value.IndexOf('/') + 1));
        }

        /// <summary>"@string/name" to its text from Resources/values (the name itself when missing); other text as is.</summary>
        internal static string ResolveText(string value)
        {
            if (value != null && value.StartsWith("@string/", StringComparison.Ordinal))
                return Resources.GetStringValue(value.Substring(8)) ?? value.Substring(8);
            return value;
        }

        static int ParseSize(string value)
        {
            switch (value)
            {
                case null: return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
                case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
            }
            var digits = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            // This stub drops units instead of converting them: "16dp" and "16sp" both become 16,
            // "12.5dp" becomes 12, and a reference such as "@dimen/x" gives 0. Android scales
            // dimensions by screen density and resolves references.
            return double.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var size) ? (int)size : 0;
        }

        /// <summary>
        /// This stub adds no flags for names outside this list, so "textCapSentences" alone gives
        /// 0, while Android maps every documented inputType name.
        /// </summary>
        static InputTypes ParseInputType(string value)
        {
            InputTypes result = 0;
            foreach (var part in value.Split('|'))
            {
                switch (part.Trim())
                {
                    case "text": result |= InputTypes.ClassText; break;
                    case "textPassword": result |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                    case "textEmailAddress": result |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
                    case "textMultiLine": result |= InputTypes.ClassText | InputTypes.TextFlagMultiLine; break;
                    case "number": result |= InputTypes.ClassNumber; break;
                    case "numberDecimal": result |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
                    case "numberPassword": result |= InputTypes.ClassNumber | InputTypes.NumberVariationPassword; break;
                    case "phone": result |= InputTypes.ClassPhone; break;
                    case "date":
                    case "datetime":
                    case "time": result |= InputTypes.ClassDatetime; break;
                }
            }
            return result;
        }

        /// <summary>Short names from Android.Widget, Android.Views, Android.Webkit; else a full class name in any loaded assembly.</summary>
        static Type ResolveViewType(string name) => viewTypes.GetOrAdd(name, n =>
        {
            var own = typeof(View).Assembly;
            if (!n.Contains('.'))
            {
                foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                {
                    var shortType = own.GetType(ns + n, false, true);
                    if (shortType != null && typeof(View).IsAssignableFrom(shortType))
                        return shortType;
                }
            }
            var type = FindType(n);
            if (type == null)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().ToArray())
                    foreach (var reference in assembly.GetReferencedAssemblies())
                        try { Assembly.Load(reference); } catch { }
                type = FindType(n);
            }
            if (type == null || !typeof(View).IsAssignableFrom(type))
                throw new InflateException("Binary XML: error inflating class " + n + " (no such View type)");
            return type;
        });

        static Type FindType(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                var type = assembly.GetType(fullName, false, true);
                if (type != null)
                    return type;
            }
            return null;
        }
    }
}
