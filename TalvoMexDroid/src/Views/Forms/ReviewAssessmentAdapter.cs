/*
 * Renders the current group of a submitted assessment's questions as a RecyclerView of read-only
 * controls. The constructor takes the RHSReviewAssessmentViewModel from the binding context's
 * DataContext and uses its Questions as the items. It also subscribes weakly to the view model's
 * property changes, so a new Questions list replaces ItemsSource. GetItemViewType returns each
 * question's QuestionType as an int, and OnCreateViewHolder turns that int back into the matching
 * holder, built with the review flag set. OnBindViewHolder then hands the row's QuestionDto to
 * that holder's ConfigureViewHolder.
 */
using System.ComponentModel;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.RHS;
using TalvoMex.Droid.Views.Forms.ViewHolders;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// Shows the questions of the current group of a submitted assessment with their answers:
    /// each question gets its own control, as in AssessmentAdapter, built in review mode so
    /// nothing can be changed. The questions come from the fragment's view model, taken from the
    /// binding context.
    /// </summary>
    public class ReviewAssessmentAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Only the audio-with-text holder receives this listener, and it sends its recording taps
        /// through it.
        /// </summary>
        private IAssessmentClickListener RecordingClickListener;
        private RHSReviewAssessmentViewModel _viewModel;
        /// <summary>
        /// Holding this token in a field keeps the weak subscription from being collected while the
        /// adapter lives.
        /// </summary>
        private MvxNotifyPropertyChangedEventSubscription _token;

        public ReviewAssessmentAdapter(IMvxBindingContext bindingContext, IAssessmentClickListener recordingClickListener)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            RecordingClickListener = recordingClickListener;
            // The cast expects the binding context's DataContext to be an
            // RHSReviewAssessmentViewModel; any other data context throws InvalidCastException
            // here.
            _viewModel = (RHSReviewAssessmentViewModel)bindingContext.DataContext;
            ItemsSource = _viewModel.Questions;
            // Subscribed before the fragment's handler, so the new group's questions are in place
            // when the fragment refreshes the adapter.
            _token = _viewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Questions swaps the items; every other property change is ignored.
            if (e.PropertyName == nameof(_viewModel.Questions))
                ItemsSource = _viewModel.Questions;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, which shares the adapter's layout inflater
            // holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // Every question type inflates the same item_question row, and the holder later adds
            // its control into that row's container.
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_question, parent, false);

            // The same holder for each question type as AssessmentAdapter, in review mode.
            switch ((QuestionType)viewType)
            {
                // viewType is the QuestionType value from GetItemViewType, so holders are pooled
                // by question type. A RadioButtonList row is only ever recycled into another
                // RadioButtonList row, which lets the holder update its existing control instead
                // of building a new one.
                case QuestionType.WholeNumber:
                    return new WholeNumberViewHolder(view, bindingContext, true);
                case QuestionType.DecimalNumber:
                    return new DecimalNumberViewHolder(view, bindingContext, true);
                case QuestionType.RadioButtonList:
                    return new RadioButtonListViewHolder(view, bindingContext, true);
                case QuestionType.CheckboxList:
                    return new CheckboxListViewHolder(view, bindingContext, true);
                case QuestionType.DropDown:
                    return new DropDownViewHolder(view, bindingContext, true);
                case QuestionType.TitleControl:
                    return new TitleControlViewHolder(view, bindingContext, true);
                case QuestionType.SubTitleControl:
                    return new SubTitleControlViewHolder(view, bindingContext, true);
                case QuestionType.DateControl:
                    return new DateControlViewHolder(view, bindingContext, true);
                case QuestionType.TimeControl:
                    return new TimeViewHolder(view, bindingContext, true);
                case QuestionType.DateRange:
                    return new DateRangeControlViewHolder(view, bindingContext, true);
                case QuestionType.DropdownWithOption:
                    return new DropDownWithOptionViewHolder(view, bindingContext, true);
                case QuestionType.RadioButtonListWithOptions:
                    return new RadioButtonListWithOptionsViewHolder(view, bindingContext, true);
                case QuestionType.CheckboxListWithOptions:
                    return new CheckboxListWithOptionsViewHolder(view, bindingContext, true);
                case QuestionType.ProgressControl:
                    return new ProgressViewHolder(view, bindingContext, true);
                // The RHS title and subtitle types share one holder.
                case QuestionType.RHSTitle:
                case QuestionType.RHSSubTitle:
                    return new RHSTitleViewHolder(view, bindingContext, true);
                case QuestionType.ISTitle:
                    return new ISTitleViewHolder(view, bindingContext, true);
                case QuestionType.RankingDropdown:
                    return new RankingDropdownViewHolder(view, bindingContext, true);
                case QuestionType.HorizontalRadioButtonList:
                    return new HorizontalRadioButtonListViewHolder(view, bindingContext, true);
                case QuestionType.AudioWithText:
                    return new AudioWithTextViewHolder(view, bindingContext, RecordingClickListener, true);
                case QuestionType.SingleCheckbox:
                    return new SingleCheckboxViewHolder(view, bindingContext, true);
                case QuestionType.DoubleText:
                    return new DoubleTextViewHolder(view, bindingContext, true);
                case QuestionType.SingleCheckboxWithText:
                    return new SingleCheckboxWithTextViewHolder(view, bindingContext, true);
                case QuestionType.PhysicalInfrastucture:
                    return new PhysicalInfrastuctureViewHolder(view, bindingContext, true);
                // Scores and averages share one holder.
                case QuestionType.RHSScore:
                case QuestionType.RHSAverage:
                    return new RHSScoreViewHolder(view, bindingContext, true);
                case QuestionType.MultilineText:
                    return new MultilineTextViewHolder(view, bindingContext, true);
                case QuestionType.MultipleNameNumber:
                    return new MultipleNameNumberViewHolder(view, bindingContext, true);
                case QuestionType.PhoneNumber:
                    return new PhoneNumberViewHolder(view, bindingContext, true);
                // Any type not listed above gets a TextViewHolder in review mode.
                default:
                    return new TextViewHolder(view, bindingContext, true);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base bind runs first, so the holder's data context is set before its control is
            // configured.
            base.OnBindViewHolder(holder, position);

            var viewHolder = (BaseViewHolder<QuestionDto>)holder;
            // ConfigureViewHolder either builds the question's control or updates the one this
            // recycled holder already has.
            viewHolder.ConfigureViewHolder((QuestionDto)GetItem(position));
        }

        public override int GetItemViewType(int position)
        {
            // The enum value doubles as the view type. A DateControl question yields
            // (int)QuestionType.DateControl, which OnCreateViewHolder casts back to pick
            // DateControlViewHolder.
            return (int)((QuestionDto)GetItem(position)).Type;
        }
    }
}
