/*
 * Hosts a question's sub-questions by building one child control per supported sub-question type
 * inside the internal controls area. PopulateControl rebuilds the whole list each time it runs,
 * whether it is called from the constructor or from Update.
 */
using Android.Content;
using Android.Graphics;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Calnetro.Core;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class RHSTitleControl : FormBaseControl
    {
        public RHSTitleControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            // The area is cleared first because Update calls PopulateControl again; without this,
            // each refresh would append a second set of child controls.
            _llInternalControls.RemoveAllViews();

            // If SubQuestions is null, the area stays empty. Items of any other type are skipped
            // and get no control.
            if (Question.SubQuestions != null)
            {
                foreach (var item in Question.SubQuestions)
                {
                    if (item.Type == QuestionType.SubHorizontalSingleSelection || item.Type == QuestionType.SubHorizontalSingleSelectionWithAnswer)
                        _llInternalControls.AddView(new SubHorizontalRadioButtonListControl(_context, item, IsReview));
                    else if (item.Type == QuestionType.Comment)
                        _llInternalControls.AddView(new SubCommentControl(_context, item, IsReview));
                    else if (item.Type == QuestionType.SubMultipleSelection)
                        _llInternalControls.AddView(new SubCheckboxListControl(_context, item, IsReview));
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
