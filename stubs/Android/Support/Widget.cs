// Stand-in for the support widgets: V7 RecyclerView (asks its adapter for ItemCount, GetItemViewType,
// OnCreateViewHolder and OnBindViewHolder per position whenever the adapter is set or notifies a change, and
// keeps the item views as its children, reusing holders of the same view type), its layout manager, item
// animator and decoration holders, Toolbar, AppCompatEditText, and Design's TextInputLayout / TextInputEditText.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        List<ViewHolder> holders = new List<ViewHolder>();
        bool refreshing, refreshAgain;
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public virtual Adapter GetAdapter() => adapter;

        /// <summary>Setting an adapter lays out all its items at once (nothing scrolls, every item has a view).</summary>
        public virtual void SetAdapter(Adapter value)
        {
            adapter?.Detach(this);
            adapter = value;
            adapter?.Attach(this);
            foreach (var holder in holders)
                RemoveViewInternal(holder.ItemView);
            holders = new List<ViewHolder>();
            Refresh();
        }

        /// <summary>The view holders of the items, in position order.</summary>
        public IReadOnlyList<ViewHolder> ViewHolders => holders.ToArray();

        public bool HasFixedSize { get; set; }

        LayoutManager layoutManager;
        ItemAnimator itemAnimator;

        public int ScrolledToPosition { get; private set; }

        /// <summary>
        /// The layout manager, item animator and decorations are only stored and never consulted,
        /// so items are laid out even without a layout manager, whereas Android's RecyclerView lays
        /// out nothing until one is set.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;

        public void SetItemAnimator(ItemAnimator animator) => itemAnimator = animator;

        public void AddItemDecoration(ItemDecoration decor) => decorations.Add(decor);

        /// <summary>
        /// Only records the position: nothing scrolls or is laid out again, unlike Android, which
        /// scrolls the list to that item.
        /// </summary>
        public void ScrollToPosition(int position) => ScrolledToPosition = position;

        internal void Refresh()
        {
            if (!Looper.IsMainThread && Looper.MainThread != null)
            {
                Looper.Post(Refresh);
                return;
            }
            if (refreshing)
            {
                refreshAgain = true;
                return;
            }
            refreshing = true;
            try
            {
                do
                {
                    refreshAgain = false;
                    Rebind();
                }
                while (refreshAgain);
            }
            finally
            {
                refreshing = false;
            }
        }

        internal void RebindItem(int position)
        {
            if (!Looper.IsMainThread && Looper.MainThread != null)
            {
                Looper.Post(() => RebindItem(position));
                return;
            }
            var holder = holders.FirstOrDefault(h => h.AdapterPosition == position);
            if (holder != null)
                adapter.OnBindViewHolder(holder, position);
        }

        /// <summary>
        /// Binds every position, taking a holder of the same view type from the previous layout when there is
        /// one (in order) and creating one otherwise; item views that stay keep their place (and focus).
        /// </summary>
        void Rebind()
        {
            var pool = holders.GroupBy(h => h.ItemViewType).ToDictionary(g => g.Key, g => new Queue<ViewHolder>(g));
            var bound = new List<ViewHolder>();
            var count = adapter?.ItemCount ?? 0;
            for (int position = 0; position < count; position++)
            {
                var viewType = adapter.GetItemViewType(position);
                var holder = pool.TryGetValue(viewType, out var queue) && queue.Count > 0
                    ? queue.Dequeue()
                    : adapter.OnCreateViewHolder(this, viewType);
                holder.ItemViewType = viewType;
                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position);
                bound.Add(holder);
            }
            holders = bound;
            var wanted = bound.Select(h => h.ItemView).ToList();
            foreach (var child in Children.ToArray())
                if (!wanted.Contains(child))
                    RemoveViewInternal(child);
            for (int i = 0; i < wanted.Count; i++)
            {
                var view = wanted[i];
                if (view.Parent == this)
                    MoveViewInternal(view, i);
                else
                {
                    (view.Parent as ViewGroup)?.RemoveView(view);
                    AddViewInternal(view, i);
                }
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> views = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            internal void Attach(RecyclerView view) => views.Add(view);

            internal void Detach(RecyclerView view) => views.Remove(view);

            /// <summary>Every notification re-lays out all items.</summary>
            public void NotifyDataSetChanged()
            {
                foreach (var view in views.ToArray())
                    view.Refresh();
            }

            /// <summary>Binds the item at the position again in its view holder; the others are left alone.</summary>
            public void NotifyItemChanged(int position)
            {
                foreach (var view in views.ToArray())
                    view.RebindItem(position);
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = -1;

            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context)
        {
        }

        public int Orientation { get; set; } = Vertical;
    }

    public class DefaultItemAnimator : RecyclerView.ItemAnimator
    {
        public DefaultItemAnimator()
        {
        }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public DividerItemDecoration(Context context, int orientation)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }
    }

    /// <summary>A view group (its children come from the layout) with a menu filled by InflateMenu.</summary>
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IMenu Menu { get; } = new Android.Views.Menu();

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context)
        {
        }

        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ColorStateList SupportBackgroundTintList { get; set; }
    }
}

namespace Android.Support.Design.Widget
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        public string Hint { get; set; }

        public Typeface Typeface { get; set; }

        /// <summary>
        /// Only stored; no visibility toggle is added beside the field, unlike the Design library's
        /// TextInputLayout.
        /// </summary>
        public bool PasswordVisibilityToggleEnabled { get; set; }
    }

    public class TextInputEditText : Android.Support.V7.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
