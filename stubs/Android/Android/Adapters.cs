// Stand-in for the adapter side of Android.Widget: BaseAdapter / ArrayAdapter(<T>) and AdapterView / Spinner.
// A spinner asks its adapter for the selected item's view (kept as its child); tapping it opens a drop-down
// window on the current activity listing GetDropDownView for every item; picking one (or SetSelection)
// raises ItemSelected from the main-thread queue when the selection changed, as Android does after layout.
using System;
using System.Collections;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();

        internal event Action DataSetChanged;
    }

    /// <summary>Shows each item's ToString() in the layout's TextView (the root, or the given text view id).</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly IList items;
        readonly int resource;
        readonly int textViewResourceId;

        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects)
        {
        }

        internal ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            Context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            items = objects;
        }

        public Context Context { get; }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(items[position]);

        internal object ItemAt(int position) => items[position];

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
            var text = textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(textViewResourceId);
            // When the layout root (or the view with the given id) is not a TextView, this stub
            // leaves the row without text, unlike Android's ArrayAdapter, which throws.
            if (text != null)
                text.Text = ItemAt(position)?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects)
            : base(context, resource, textViewResourceId, objects)
        {
        }

        public new T GetItem(int position) => (T)ItemAt(position);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        internal abstract IAdapter RawAdapter { get; }

        public int SelectedItemPosition { get; internal set; } = -1;

        public Java.Lang.Object SelectedItem => IsValid(SelectedItemPosition) ? RawAdapter.GetItem(SelectedItemPosition) : null;

        public long SelectedItemId => IsValid(SelectedItemPosition) ? RawAdapter.GetItemId(SelectedItemPosition) : long.MinValue;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal bool IsValid(int position) => RawAdapter != null && position >= 0 && position < RawAdapter.Count;

        internal void RaiseItemSelected(int position) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(0), position, RawAdapter.GetItemId(position)));

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public abstract T Adapter { get; set; }

        internal override IAdapter RawAdapter => Adapter;
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        int lastNotified = -1;
        bool checkPosted;

        protected AbsSpinner(Context context) : base(context)
        {
        }

        /// <summary>Setting an adapter selects its first item; ItemSelected follows from the queue.</summary>
        public override ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter oldBase)
                    oldBase.DataSetChanged -= OnDataSetChanged;
                adapter = value;
                if (adapter is BaseAdapter newBase)
                    newBase.DataSetChanged += OnDataSetChanged;
                lastNotified = -1;
                SelectedItemPosition = adapter != null && adapter.Count > 0 ? 0 : -1;
                ShowSelected();
                PostSelectionCheck();
            }
        }

        public void SetSelection(int position) => SetSelection(position, false);

        /// <summary>
        /// The animate argument is ignored here; on Android it only decides whether the change is
        /// animated.
        /// </summary>
        public void SetSelection(int position, bool animate)
        {
            if (!IsValid(position))
                return;
            SelectedItemPosition = position;
            ShowSelected();
            PostSelectionCheck();
        }

        void OnDataSetChanged()
        {
            if (!IsValid(SelectedItemPosition))
                SelectedItemPosition = adapter.Count > 0 ? 0 : -1;
            ShowSelected();
            PostSelectionCheck();
        }

        void ShowSelected()
        {
            foreach (var child in new System.Collections.Generic.List<View>(Children))
                RemoveViewInternal(child);
            if (IsValid(SelectedItemPosition))
                AddViewInternal(adapter.GetView(SelectedItemPosition, null, this), -1);
        }

        void PostSelectionCheck()
        {
            if (checkPosted)
                return;
            checkPosted = true;
            Looper.Post(() =>
            {
                checkPosted = false;
                if (SelectedItemPosition == lastNotified || !IsValid(SelectedItemPosition))
                    return;
                lastNotified = SelectedItemPosition;
                RaiseItemSelected(SelectedItemPosition);
            });
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
            Clickable = true;
            Focusable = true;
        }

        /// <summary>Opens the drop-down list window.</summary>
        public override bool PerformClick()
        {
            base.PerformClick();
            if (Adapter != null)
                new DropDown(this).Show();
            return true;
        }

        sealed class DropDown : Dialog
        {
            readonly Spinner spinner;

            public DropDown(Spinner spinner) : base(spinner.Context)
            {
                this.spinner = spinner;
            }

            internal override View CreateContent()
            {
                var list = new LinearLayout(Context) { Orientation = Orientation.Vertical };
                var adapter = spinner.Adapter;
                for (int i = 0; i < adapter.Count; i++)
                {
                    var position = i;
                    var row = adapter.GetDropDownView(position, null, list);
                    (row.Parent as ViewGroup)?.RemoveView(row);
                    row.Click += (s, e) =>
                    {
                        spinner.SetSelection(position);
                        Dismiss();
                    };
                    list.AddView(row);
                }
                return list;
            }
        }
    }
}
