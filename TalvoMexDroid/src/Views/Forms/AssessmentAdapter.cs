/*
 * Shows a list of questions, picking a view holder for each row from the question's type.
 * GetItemViewType reports each item's QuestionDto.Type as an int, and the list passes that int
 * back as viewType to OnCreateViewHolder. That method casts it back to QuestionType and builds the
 * matching holder, with the adapter's ItemClick and ItemLongClick handlers attached.
 * OnBindViewHolder lets the base class bind the row first, then passes the QuestionDto to the
 * holder's ConfigureViewHolder. The recording click listener given to the constructor reaches only
 * the AudioWithText holder.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Views.Forms.ViewHolders;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// The row's layout and holder class both depend on the question type, so every new
    /// QuestionType needs a case in OnCreateViewHolder, or it falls to the default text holder.
    /// </summary>
    public class AssessmentAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Set once in the constructor and passed on only when an AudioWithText holder is created.
        /// </summary>
        private IAssessmentClickListener RecordingClickListener;

        /// <summary>
        /// The binding context goes to the base adapter. Its LayoutInflaterHolder is reused for
        /// every holder created later.
        /// </summary>
        public AssessmentAdapter(IMvxAndroidBindingContext bindingContext,IAssessmentClickListener recordingClickListener)
          : base(bindingContext)
        {
            RecordingClickListener = recordingClickListener;
        }

        /// <summary>
        /// Builds one holder per call. viewType is the int from GetItemViewType, so the switch
        /// follows the Type of the question at the position being shown.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context on the parent's Context, sharing the
            // adapter's inflater, so bindings in one row stay apart from other rows.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // This reverses the cast in GetItemViewType. For example, a question whose Type is
            // DateControl reports (int)QuestionType.DateControl and lands in the DateControl case
            // below.
            var questionType = (QuestionType)viewType;

            switch (questionType)
            {
                case QuestionType.WholeNumber:
                    return new WholeNumberViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };
                case QuestionType.DecimalNumber:
                    return new DecimalNumberViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };
                case QuestionType.RadioButtonList:
                    return new RadioButtonListViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };
                case QuestionType.CheckboxList:
                    return new CheckboxListViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };
                case QuestionType.DropDown:
                    return new DropDownViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };
                // Title and subtitle rows get the same Click and LongClick wiring as input rows.
                case QuestionType.TitleControl:
                    return new TitleControlViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.SubTitleControl:
                    return new SubTitleControlViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.DateControl:
                    return new DateControlViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.TimeControl:
                    return new TimeViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.DateRange:
                    return new DateRangeControlViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.DropdownWithOption:
                    return new DropDownWithOptionViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.RadioButtonListWithOptions:
                    return new RadioButtonListWithOptionsViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.CheckboxListWithOptions:
                    return new CheckboxListWithOptionsViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.ProgressControl:
                    return new ProgressViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                // RHSTitle and RHSSubTitle, the next case, both build an RHSTitleViewHolder.
                case QuestionType.RHSTitle:
                    return new RHSTitleViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.RHSSubTitle:
                    return new RHSTitleViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.ISTitle:
                    return new ISTitleViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.RankingDropdown:
                    return new RankingDropdownViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.HorizontalRadioButtonList:
                    return new HorizontalRadioButtonListViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                // This is the one holder that receives RecordingClickListener, as an extra
                // constructor argument.
                case QuestionType.AudioWithText:
                    return new AudioWithTextViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext, RecordingClickListener)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.SingleCheckbox:
                    return new SingleCheckboxViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.DoubleText:
                    return new DoubleTextViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.SingleCheckboxWithText:
                    return new SingleCheckboxWithTextViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.PhysicalInfrastucture:
                    return new PhysicalInfrastuctureViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                // Both RHSScore and RHSAverage fall through to the same RHSScoreViewHolder.
                case QuestionType.RHSScore:
                case QuestionType.RHSAverage:
                    return new RHSScoreViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.MultilineText:
                    return new MultilineTextViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.MultipleNameNumber:
                    return new MultipleNameNumberViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                case QuestionType.PhoneNumber:
                    return new PhoneNumberViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };

                // Any type without its own case gets a TextViewHolder, including an int that
                // matches no QuestionType member.
                default:
                    return new TextViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
                    {
                        Click = ItemClick,
                        LongClick = ItemLongClick
                    };
            }
        }

        /// <summary>
        /// The order matters: base binding runs first, then the holder's own setup for this item.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            // This cast throws if a holder from OnCreateViewHolder does not derive from
            // BaseViewHolder<QuestionDto>.
            var viewHolder = ((BaseViewHolder<QuestionDto>)holder);
            // The item is cast to QuestionDto, so the bound source must hold only QuestionDto
            // objects.
            var item = (QuestionDto)GetItem(position);
            viewHolder.ConfigureViewHolder(item);
        }

        /// <summary>
        /// The value returned here becomes viewType in OnCreateViewHolder, and rows with equal
        /// values can share recycled holders.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = (QuestionDto)GetItem(position);
            return (int)item.Type;
        }
    }
}
