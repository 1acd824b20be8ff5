using System.ComponentModel;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.Forms;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// Lists the saved drafts (IncompleteForms) with how far each got. A tap reopens the draft
    /// through SelectedIncompleteFormCommand.
    /// </summary>
    public class IncompleteFormsListAdapter : MvxRecyclerAdapter
    {
        private FormsViewModel _viewModel;
        private MvxNotifyPropertyChangedEventSubscription _token;

        public IncompleteFormsListAdapter(IMvxBindingContext bindingContext, FormsViewModel viewModel)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            _viewModel = viewModel;
            ItemClick = viewModel.SelectedIncompleteFormCommand;
            ItemsSource = viewModel.IncompleteForms;
            // Subscribed before the fragment's handler, so the new list is in place when the
            // fragment refreshes the adapter.
            _token = viewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_viewModel.IncompleteForms))
                ItemsSource = _viewModel.IncompleteForms;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_incomplete_form, parent, false);
            return new MvxRecyclerViewHolder(view, bindingContext)
            {
                Click = ItemClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            var draft = (AssessmentCompleteDto)GetItem(position);
            var txtTitle = holder.ItemView.FindViewById<TextView>(Resource.Id.txtFormTitle);
            txtTitle.Text = draft.FormTitle;
            txtTitle.Typeface = Helper.GetCustomRegularFont();
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtCompletedPercentage).Text = draft.CompletedPercentage + "% completed";
        }
    }
}
