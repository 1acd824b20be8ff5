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
    /// Lists the new forms (Assessments) of the fragment's FormsViewModel, which it takes from
    /// the binding context. A tap starts the form through SelectedAssessmentCommand.
    /// </summary>
    public class FormsListAdapter : MvxRecyclerAdapter
    {
        private FormsViewModel _viewModel;
        private MvxNotifyPropertyChangedEventSubscription _token;

        public FormsListAdapter(IMvxBindingContext bindingContext)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            _viewModel = (FormsViewModel)bindingContext.DataContext;
            ItemClick = _viewModel.SelectedAssessmentCommand;
            ItemsSource = _viewModel.Assessments;
            // Subscribed before the fragment's handler, so the new list is in place when the
            // fragment refreshes the adapter.
            _token = _viewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_viewModel.Assessments))
                ItemsSource = _viewModel.Assessments;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_form, parent, false);
            return new MvxRecyclerViewHolder(view, bindingContext)
            {
                Click = ItemClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            var assessment = (AssessmentDto)GetItem(position);
            var txtTitle = holder.ItemView.FindViewById<TextView>(Resource.Id.txtFormTitle);
            txtTitle.Text = assessment.Name;
            txtTitle.Typeface = Helper.GetCustomRegularFont();
        }
    }
}
