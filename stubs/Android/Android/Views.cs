// Stand-in for Android.Views: View and ViewGroup keep their state (id, tag, visibility, enabled, focus,
// children, parent, layout params, background, padding) and raise their events (Click on PerformClick or a
// tap, FocusChange, touch listeners). Nothing is drawn: for hit testing every shown view gets a slot in a
// one-column layout in tree order (see GetGlobalVisibleRect). Also menus, MotionEvent and the enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        Start = 8388611,
        End = 8388613,
    }

    public enum FocusSearchDirection
    {
        Down = 130,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            RawX = X = x;
            RawY = Y = y;
        }

        /// <summary>
        /// The stub ignores downTime, eventTime and metaState, and sets RawX and RawY equal to X
        /// and Y; in Android the raw values are screen coordinates and X and Y are relative to the
        /// view receiving the event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent(action, x, y);

        public MotionEventActions Action { get; }
        public float RawX { get; }
        public float RawY { get; }
        public float X { get; }
        public float Y { get; }
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }

        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        protected ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
        {
            ThemeResId = themeResId;
        }

        public int ThemeResId { get; }
    }

    public class InflateException : Exception
    {
        public InflateException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class View : Java.Lang.Object
    {
        ViewStates visibility;
        bool enabled = true, focusable, focusableInTouchMode;
        View focusedInWindow;
        EventHandler click;
        IOnTouchListener touchListener;
        internal int layoutTop, layoutBottom;

        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The attribute set is ignored here; Android's View constructor reads the view's XML
        /// attributes from it.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? Resources.Shared;

        public int Id { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public IViewParent Parent { get; internal set; }

        /// <summary>The top of this view's tree (the activity content, a dialog, or a detached view).</summary>
        public View RootView
        {
            get
            {
                var view = this;
                while (view.Parent is View parent)
                    view = parent;
                return view;
            }
        }

        public ViewStates Visibility
        {
            get => visibility;
            set
            {
                visibility = value;
                if (value != ViewStates.Visible)
                    DropFocus();
            }
        }

        /// <summary>This view and all its ancestors are visible.</summary>
        public bool IsShown
        {
            get
            {
                for (var view = this; view != null; view = view.Parent as View)
                    if (view.visibility != ViewStates.Visible)
                        return false;
                return true;
            }
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                if (!value)
                    DropFocus();
            }
        }

        public bool Clickable { get; set; }

        public bool Focusable
        {
            get => focusable;
            set
            {
                focusable = value;
                if (!value)
                {
                    focusableInTouchMode = false;
                    DropFocus();
                }
            }
        }

        public bool FocusableInTouchMode
        {
            get => focusableInTouchMode;
            set
            {
                focusableInTouchMode = value;
                if (value)
                    focusable = true;
            }
        }

        public bool Selected { get; set; }

        public bool NestedScrollingEnabled { get; set; }

        public Drawable Background { get; set; }

        public Color? BackgroundColor { get; private set; }

        public int BackgroundResource { get; private set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// Only the colour or resource id is recorded and Background is left as it was; Android
        /// replaces the background drawable.
        /// </summary>
        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;

        // ---- click and touch ----

        /// <summary>Subscribing makes the view clickable, like setting a click listener.</summary>
        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove => click -= value;
        }

        public virtual bool PerformClick()
        {
            var handler = click;
            if (handler == null)
                return false;
            handler(this, EventArgs.Empty);
            return true;
        }

        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && enabled && touchListener.OnTouch(this, e))
                return true;
            return OnTouchEvent(e);
        }

        /// <summary>A tap (up) on a clickable, enabled view focuses it when it takes focus in touch mode, else clicks it.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable)
                return false;
            if (!enabled)
                return true;
            if (e.Action == MotionEventActions.Up)
            {
                bool focusTaken = false;
                if (focusable && focusableInTouchMode && !IsFocused)
                    focusTaken = RequestFocus();
                if (!focusTaken && Clickable)
                    PerformClick();
            }
            return true;
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        // ---- focus (one focused view per window, i.e. per root) ----

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public bool IsFocused => RootView.focusedInWindow == this;

        /// <summary>This view or one of its descendants has focus.</summary>
        public bool HasFocus
        {
            get
            {
                for (var view = RootView.focusedInWindow; view != null; view = view.Parent as View)
                    if (view == this)
                        return true;
                return false;
            }
        }

        /// <summary>The focused view in this view's subtree, or null.</summary>
        public View FindFocus() => HasFocus ? RootView.focusedInWindow : null;

        public bool RequestFocus() => RequestFocusCore((int)FocusSearchDirection.Down);

        internal virtual bool RequestFocusCore(int direction)
        {
            // Touch mode is not modelled: a focusable view takes focus even when it is not
            // focusable in touch mode, which Android refuses while the device is in touch mode.
            if (!focusable || !enabled || !IsShown)
                return false;
            TakeFocus();
            return true;
        }

        internal void TakeFocus()
        {
            var root = RootView;
            var old = root.focusedInWindow;
            if (old == this)
                return;
            root.focusedInWindow = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
        }

        public void ClearFocus()
        {
            var root = RootView;
            if (root.focusedInWindow != this)
                return;
            root.focusedInWindow = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        /// <summary>Clears focus held by this view or a descendant (when hidden, disabled or removed).</summary>
        internal void DropFocus()
        {
            if (HasFocus)
                RootView.focusedInWindow.ClearFocus();
        }

        internal void ForgetWindowFocus() => focusedInWindow = null;

        public virtual IList<View> GetFocusables(FocusSearchDirection direction)
        {
            var list = new List<View>();
            AddFocusables(list);
            return list;
        }

        internal virtual void AddFocusables(IList<View> list)
        {
            if (focusable && enabled && visibility == ViewStates.Visible)
                list.Add(this);
        }

        // ---- lookup ----

        public View FindViewById(int id) => id == 0 || id == -1 ? null : FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        // ---- geometry for hit testing ----

        /// <summary>
        /// Nothing is measured: the shown views of a tree are stacked in tree order, each one 10 units
        /// high at its own position, with its subtree below it; all are 1000 units wide.
        /// </summary>
        public bool GetGlobalVisibleRect(Rect r)
        {
            LayOut(RootView);
            r.Set(0, layoutTop, 1000, layoutBottom);
            return IsShown;
        }

        internal static void LayOut(View root)
        {
            int index = 0;
            Assign(root, ref index);
        }

        /// <summary>
        /// Example: a root with visible children A and B gets top 0 and bottom 30, A spans 10 to 20
        /// and B 20 to 30. An Invisible view gets zero height like a Gone one, whereas in Android
        /// it keeps its space.
        /// </summary>
        static void Assign(View view, ref int index)
        {
            view.layoutTop = index * 10;
            if (view.visibility == ViewStates.Visible)
            {
                index++;
                if (view is ViewGroup group)
                    foreach (var child in group.Children)
                        Assign(child, ref index);
            }
            view.layoutBottom = index * 10;
        }

        internal bool HitContains(float y) => visibility == ViewStates.Visible && y >= layoutTop && y < layoutBottom;

        /// <summary>Host typing (see HostScreen.Type); false when the view takes no text.</summary>
        internal virtual bool HostType(string text) => false;
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();
        View touchTarget;

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal IReadOnlyList<View> Children => children;

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index) => AddViewInternal(child, index);

        public virtual void RemoveView(View child) => RemoveViewInternal(child);

        public virtual void RemoveAllViews()
        {
            foreach (var child in children.ToArray())
                RemoveViewInternal(child);
        }

        internal virtual void AddViewInternal(View child, int index)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));
            // Android throws Java.Lang.IllegalStateException with this message; the stub throws
            // InvalidOperationException.
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
            child.ForgetWindowFocus();
            if (index < 0 || index > children.Count)
                index = children.Count;
            children.Insert(index, child);
            child.Parent = this;
        }

        /// <summary>Moves a child to another index without detaching it.</summary>
        internal void MoveViewInternal(View child, int index)
        {
            children.Remove(child);
            children.Insert(Math.Min(index, children.Count), child);
        }

        internal void RemoveViewInternal(View child)
        {
            if (!children.Contains(child))
                return;
            child.DropFocus();
            children.Remove(child);
            child.Parent = null;
        }

        public bool DisallowInterceptTouchEvent { get; private set; }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            DisallowInterceptTouchEvent = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        IViewParent IViewParent.Parent => Parent;

        /// <summary>A down goes to the top-most shown child under the point that takes it; the rest of the gesture follows it.</summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                touchTarget = null;
                // Only a group with no parent recomputes the slots; nested groups reuse that pass.
                // Children are hit-tested on RawY alone, X is ignored, and unlike Android there is
                // no OnInterceptTouchEvent step, so DisallowInterceptTouchEvent is only recorded.
                if (Parent == null)
                    LayOut(this);
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    var child = children[i];
                    if (child.HitContains(e.RawY) && child.DispatchTouchEvent(e))
                    {
                        touchTarget = child;
                        return true;
                    }
                }
                return base.DispatchTouchEvent(e);
            }
            if (touchTarget != null)
            {
                var target = touchTarget;
                if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
                    touchTarget = null;
                return target.DispatchTouchEvent(e);
            }
            return base.DispatchTouchEvent(e);
        }

        internal override bool RequestFocusCore(int direction)
        {
            if (Focusable)
                return base.RequestFocusCore(direction);
            return Enabled && IsShown && OnRequestFocusInDescendants(direction, null);
        }

        protected virtual bool OnRequestFocusInDescendants(int direction, Rect previouslyFocusedRect)
        {
            foreach (var child in children)
                if (child.Visibility == ViewStates.Visible && child.RequestFocusCore(direction))
                    return true;
            return false;
        }

        internal override void AddFocusables(IList<View> list)
        {
            base.AddFocusables(list);
            if (Visibility == ViewStates.Visible)
                foreach (var child in children)
                    child.AddFocusables(list);
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get; set; }
            public int MarginEnd { get; set; }
        }
    }

    // ---- menus ----

    public interface IMenu
    {
        int Size();

        IMenuItem GetItem(int index);

        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        string Title { get; }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        readonly List<IMenuItem> items = new List<IMenuItem>();

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        public void Add(IMenuItem item) => items.Add(item);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string title)
        {
            ItemId = id;
            Title = title;
        }

        public int ItemId { get; }

        public string Title { get; }
    }

    /// <summary>Reads Resources/menu/{name}.xml: each &lt;item&gt; with android:id and android:title.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var name = ResourceIdManager.GetName("Menu", menuRes)
                ?? throw new InflateException("Unknown menu resource " + menuRes);
            var path = LayoutInflater.FindResourceFile("menu", name)
                ?? throw new InflateException("Menu file not found: Resources/menu/" + name + ".xml");
            var target = menu as Menu ?? throw new ArgumentException("Not a stand-in menu", nameof(menu));
            // Descendants also finds items nested in submenus and adds them all to this one flat
            // menu, where Android builds submenus; item attributes other than id and title are
            // ignored.
            foreach (var item in XDocument.Load(path).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var id = LayoutInflater.ParseId((string)item.Attribute(LayoutInflater.AndroidNs + "id"));
                target.Add(new MenuItem(id, LayoutInflater.ResolveText((string)item.Attribute(LayoutInflater.AndroidNs + "title"))));
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        Done = 6,
    }
}
