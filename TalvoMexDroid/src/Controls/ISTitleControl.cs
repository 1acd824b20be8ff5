/*
 * Shows a titled group of sub-questions: the base control draws the title row, and PopulateControl
 * fills the inner container with one child control per visible sub-question, chosen by its Type.
 * Each populate removes the previous children and builds new ones, so Update rebuilds the whole
 * group from the new question.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;

namespace TalvoMex.Droid.Controls
{
    public class ISTitleControl : FormBaseControl
    {
        public ISTitleControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();
            _llInternalControls.RemoveAllViews();

            // Sub-questions that are hidden, or whose Type matches none of the branches, get no
            // view; each child receives this control's context and review flag.
            if (Question.SubQuestions != null)
            {
                foreach (var question in Question.SubQuestions)
                {
                    if (question.IsVisible)
                    {
                        if (question.Type == QuestionType.HorizontalRadioButton)
                            _llInternalControls.AddView(new SubHorizontalRadioButtonListControl(_context, question, IsReview));
                        else if (question.Type == QuestionType.Guide)
                            _llInternalControls.AddView(new ISGuideControl(_context, question, IsReview));
                        else if (question.Type == QuestionType.CheckBox)
                            _llInternalControls.AddView(new SubCheckboxListControl(_context, question, IsReview));
                        else if (question.Type == QuestionType.CheckBoxWithOptions)
                            _llInternalControls.AddView(new SubCheckboxListWithOptions(_context, question, IsReview));
                        else if (question.Type == QuestionType.Comment)
                            _llInternalControls.AddView(new SubCommentControl(_context, question, IsReview));
                        else if (question.Type == Core.Course.Contract.Dto.QuestionType.MultipleFields)
                            _llInternalControls.AddView(new SubMultipleFieldsControl(_context, question, IsReview));
                        else if (question.Type == QuestionType.RadioButton)
                            _llInternalControls.AddView(new SubVerticalRadioButtonListControl(_context, question, IsReview));
                    }
                }
            }
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
    }
}
