// Stand-in for MvvmCross.Droid.Support.V7.RecyclerView: a recycler view whose adapter shows ItemsSource,
// gives each holder its item as data context, and hands taps to ItemClick.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    using Android.Support.V7.Widget;

    public class MvxRecyclerView : RecyclerView
    {
        public MvxRecyclerView(Context context) : base(context)
        {
        }

        IEnumerable _itemsSource;

        /// <summary>An adapter set after the items were bound is handed the items.</summary>
        public new RecyclerView.Adapter Adapter
        {
            get => GetAdapter();
            set
            {
                if (value is MvxRecyclerAdapter adapter && adapter.ItemsSource == null)
                    adapter.ItemsSource = _itemsSource;
                SetAdapter(value);
            }
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                if (Adapter is MvxRecyclerAdapter adapter)
                    adapter.ItemsSource = value;
            }
        }
    }

    public class MvxRecyclerAdapter : RecyclerView.Adapter
    {
        IEnumerable _itemsSource;

        public MvxRecyclerAdapter() : this(null)
        {
        }

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        public IMvxAndroidBindingContext BindingContext { get; }

        public ICommand ItemClick { get; set; }

        public ICommand ItemLongClick { get; set; }

        public int ItemTemplateId { get; set; }

        /// <summary>Shown again whenever it is replaced or, when observable, changes.</summary>
        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged observable)
                    observable.CollectionChanged += OnCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Every change redraws the whole list; the MvvmCross adapter maps Add, Remove, Move and
        /// Replace to ranged item notifications.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();

        public override int ItemCount => _itemsSource?.Cast<object>().Count() ?? 0;

        public virtual object GetItem(int position) => _itemsSource?.Cast<object>().ElementAt(position);

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
            => bindingContext.BindingInflate(ItemTemplateId, parent, false);

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext?.LayoutInflaterHolder);
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is MvxRecyclerViewHolder mvxHolder)
                mvxHolder.DataContext = GetItem(position);
        }
    }

    public class MvxRecyclerViewHolder : RecyclerView.ViewHolder, IMvxBindingContextOwner
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context;
            // A tap executes Click with the item without asking CanExecute, and LongClick is never
            // run; the MvvmCross holder checks CanExecute first and also handles long clicks.
            itemView.Click += (s, e) => Click?.Execute(DataContext);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public ICommand Click { get; set; }

        public ICommand LongClick { get; set; }
    }
}
