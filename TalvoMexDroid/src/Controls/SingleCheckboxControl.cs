/*
 * Shows a single question as one checkbox whose text is the question label, placed first in the
 * base control's question layout instead of the base control's own label. Ticking the box writes
 * its state into Question.IsSelected, and a QuestionUpdatedMessage is then published through the
 * messenger. In review mode the box is styled from the saved answer and cannot be clicked.
 * PopulateControl copies the question back into the box and runs again on every Update.
 */
using TalvoMex.Core.Course.Contract.Dto;
using Android.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using Android.Support.V4.Content;
using TalvoMex.Core.Messages;
using Calnetro.Core.Core;
using MvvmCross.Plugins.Messenger;
using Android.OS;

namespace TalvoMex.Droid.Controls
{
    public class SingleCheckboxControl : FormBaseControl
    {
        CheckBox Checkbox;
        public SingleCheckboxControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            Checkbox = LmsViewHelper.CreateCheckBox(Context, Question.Label);
            Checkbox.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            Checkbox.Gravity = GravityFlags.Top;
            Checkbox.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(5),0, 0);

            // Button tint is applied only on SDK levels above 21; other versions keep the default
            // box colour.
            if ((int)Build.VERSION.SdkInt > 21)
            {
                Checkbox.ButtonTintList = ContextCompat.GetColorStateList(context, Droid.Resource.Color.colorPrimary);
            }
            Checkbox.LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1 ,Gravity = GravityFlags.Top};

            if (IsReview)
            {
                if (Question.IsSelected)
                {
                    Checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                    Checkbox.Typeface = Helper.GetCustomBoldFont();
                }
                else
                {
                    Checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                }

                Checkbox.Clickable = false;
            }
            else
            {
                Checkbox.Clickable = true;
            }

            // Android toggles the box and raises CheckedChange before Click listeners run, so the
            // published question already holds the new IsSelected value.
            Checkbox.Click += (sender, e) =>
            {
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                return;
            };

            Checkbox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                if (IsReview)
                    return;

                CheckBox btn = sender as CheckBox;
                if (!btn.Checked)
                {
                    Question.IsSelected = false;
                }

                else if (btn.Checked)
                {
                    Question.IsSelected = true;
                }
            };

            // Index 0 puts the checkbox first in the base control's question layout. The separate
            // question label is hidden because the checkbox already shows that text.
            _llQuestion.AddView(Checkbox, 0);
            _txtQuestion.Visibility = ViewStates.Gone;
            PopulateControl();
        }

        protected override void PopulateControl()
        {

            base.PopulateControl();
            Checkbox.SetText(Question.Label, TextView.BufferType.Normal);
            // Assigning Checked raises CheckedChange only when the value differs, and the handler
            // then writes the same value back. Assigning it from code raises no Click, so this
            // method publishes no message.
            Checkbox.Checked = Question.IsSelected;
        }
        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();

        }
    }
}
