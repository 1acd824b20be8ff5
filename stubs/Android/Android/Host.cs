// Stand-in host's input and screen state (not an Android API): what a text-mode host or a test needs to
// see the current screen (activity, view tree, dialogs, HUD, toast) and to tap, type, press enter, go up or
// pick a menu item the way a user would. Printing is left to the host. Call on the main thread, then pump
// Looper.RunUntilIdle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidHUD;

namespace Android.App
{
    /// <summary>One view of a walked tree.</summary>
    public sealed class ViewNode
    {
        public int Depth { get; internal set; }
        public View View { get; internal set; }
        /// <summary>Resource id name (e.g. "main_enter_user_id_edt_userId"), or null.</summary>
        public string Id { get; internal set; }
        /// <summary>Short class name (e.g. "TextInputEditText").</summary>
        public string Type { get; internal set; }
        /// <summary>Text shown: a TextView's text, a Pinview's value, "progress/max" for bars, a WebView's URL.</summary>
        public string Text { get; internal set; }
        public string Hint { get; internal set; }
        public ViewStates Visibility { get; internal set; }
        /// <summary>The view and all its ancestors are visible.</summary>
        public bool IsShown { get; internal set; }
        public bool Enabled { get; internal set; }
        public bool Focused { get; internal set; }
        /// <summary>Checked state of check boxes and radio buttons, else null.</summary>
        public bool? Checked { get; internal set; }
    }

    public static class HostScreen
    {
        public static Activity Activity => ActivityStack.Current;

        /// <summary>Dialogs and windows on the current activity, oldest first; the last one takes input.</summary>
        public static IReadOnlyList<Dialog> Dialogs => Activity?.Dialogs ?? Array.Empty<Dialog>();

        /// <summary>The root that takes input: the top dialog's views, else the activity's content.</summary>
        public static View InputRoot => Activity?.TopDialog?.DecorView ?? Activity?.ContentRoot;

        /// <summary>The HUD message on screen, or null.</summary>
        public static string HudMessage => AndHUD.Shared.IsShowing ? AndHUD.Shared.Message : null;

        /// <summary>The latest toast shown through the HUD (kept after it disappears).</summary>
        public static string LastToast => AndHUD.Shared.LastToast;

        public static string IdName(View view) => view.Id == 0 ? null : ResourceIdManager.GetName("Id", view.Id);

        /// <summary>Every view under root in tree order (shown or not; see ViewNode.IsShown).</summary>
        public static IEnumerable<ViewNode> Walk(View root)
        {
            if (root == null)
                yield break;
            var stack = new Stack<(View View, int Depth)>();
            stack.Push((root, 0));
            while (stack.Count > 0)
            {
                var (view, depth) = stack.Pop();
                yield return Describe(view, depth);
                if (view is ViewGroup group)
                    for (int i = group.ChildCount - 1; i >= 0; i--)
                        stack.Push((group.GetChildAt(i), depth + 1));
            }
        }

        static ViewNode Describe(View view, int depth)
        {
            var node = new ViewNode
            {
                Depth = depth,
                View = view,
                Id = IdName(view),
                Type = view.GetType().Name,
                Visibility = view.Visibility,
                IsShown = view.IsShown,
                Enabled = view.Enabled,
                Focused = view.IsFocused,
            };
            switch (view)
            {
                case TextView text:
                    node.Text = text.Text;
                    node.Hint = text.Hint;
                    node.Checked = (text as CompoundButton)?.Checked;
                    break;
                case Android.Support.Design.Widget.TextInputLayout layout:
                    node.Hint = layout.Hint;
                    break;
                case Com.Goodiebag.Pinview.Pinview pin:
                    node.Text = pin.Value;
                    break;
                case ProgressBar bar:
                    node.Text = bar.Progress + "/" + bar.Max;
                    break;
                case Android.Webkit.WebView web:
                    node.Text = web.Url;
                    break;
            }
            return node;
        }

        /// <summary>
        /// The first shown view in the input root whose id name, else text, else hint, else type name equals the
        /// given string (ignoring case), or null. "a > b" is the first b after a in tree order (e.g. a question's label, then
        /// one of its options).
        /// </summary>
        public static View Find(string idNameOrText) => Find(idNameOrText, Walk(InputRoot).Where(n => n.IsShown).ToList());

        static View Find(string idNameOrText, List<ViewNode> nodes)
        {
            var scope = idNameOrText.Split(new[] { " > " }, 2, StringSplitOptions.None);
            if (scope.Length == 2)
            {
                var after = Find(scope[0], nodes);
                return after == null ? null : Find(scope[1], nodes.SkipWhile(n => n.View != after).Skip(1).ToList());
            }
            bool Is(string value) => value != null && string.Equals(value.Trim(), idNameOrText.Trim(), StringComparison.OrdinalIgnoreCase);
            return (nodes.FirstOrDefault(n => Is(n.Id)) ?? nodes.FirstOrDefault(n => Is(n.Text)) ?? nodes.FirstOrDefault(n => Is(n.Hint)) ?? nodes.FirstOrDefault(n => Is(n.Type)))?.View;
        }

        /// <summary>
        /// A finger tap on the view (down then up through the activity's DispatchTouchEvent, or the dialog's views):
        /// touch listeners run, then a clickable view takes focus (edit fields) or is clicked. While a dialog is
        /// shown, a tap outside it only cancels it when it is cancelable. False when the tap reached nothing.
        /// </summary>
        public static bool Tap(View view)
        {
            Looper.EnsurePrepared();
            if (view == null || !view.IsShown)
                return false;
            var root = view.RootView;
            var activity = Activity;
            var dialog = activity?.TopDialog;
            if (dialog != null && root != dialog.DecorView)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                return false;
            }
            var rect = new Android.Graphics.Rect();
            view.GetGlobalVisibleRect(rect);
            var down = MotionEvent.Obtain(0, 0, MotionEventActions.Down, 500, rect.Top + 5, 0);
            var up = MotionEvent.Obtain(0, 0, MotionEventActions.Up, 500, rect.Top + 5, 0);
            if (activity != null && root == activity.ContentRoot)
            {
                activity.DispatchTouchEvent(down);
                activity.DispatchTouchEvent(up);
            }
            else
            {
                root.DispatchTouchEvent(down);
                root.DispatchTouchEvent(up);
            }
            return true;
        }

        /// <summary>
        /// Types text into the view, replacing what is there: an edit field is tapped first if it has no focus,
        /// then its Text is set (TextChanged); a Pinview gets the value and calls its listener; a SeekBar takes
        /// a number. A layout types into its first shown edit field (e.g. a TextInputLayout). False when nothing
        /// took the text.
        /// </summary>
        public static bool Type(View view, string text)
        {
            Looper.EnsurePrepared();
            if (view == null || !view.IsShown)
                return false;
            if (view is EditText edit && edit.Enabled && edit.Focusable && !edit.IsFocused)
                Tap(edit);
            if (view.HostType(text))
                return true;
            if (view is ViewGroup group)
            {
                var inner = Walk(group).Skip(1).FirstOrDefault(n => n.IsShown && n.View is EditText)?.View;
                if (inner != null)
                    return Type(inner, text);
            }
            return false;
        }

        /// <summary>The current activity's menu items: its options menu, then its toolbars' menus.</summary>
        public static IReadOnlyList<IMenuItem> MenuItems
        {
            get
            {
                var activity = Activity;
                var items = new List<IMenuItem>();
                if (activity == null)
                    return items;
                var menus = new List<IMenu>();
                if (activity.OptionsMenu != null)
                    menus.Add(activity.OptionsMenu);
                menus.AddRange(Walk(activity.ContentRoot).Where(n => n.IsShown).Select(n => n.View)
                    .OfType<Android.Support.V7.Widget.Toolbar>().Select(t => t.Menu));
                foreach (var menu in menus)
                    for (int i = 0; i < menu.Size(); i++)
                        if (!items.Any(x => x.ItemId == menu.GetItem(i).ItemId))
                            items.Add(menu.GetItem(i));
                return items;
            }
        }

        /// <summary>Selects a menu item by id name or title (OnOptionsItemSelected).</summary>
        public static bool TapMenuItem(string idNameOrTitle)
        {
            var item = MenuItems.FirstOrDefault(i =>
                string.Equals(ResourceIdManager.GetName("Id", i.ItemId), idNameOrTitle, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(i.Title, idNameOrTitle, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                return false;
            Activity.OnOptionsItemSelected(item);
            return true;
        }
    }
}
