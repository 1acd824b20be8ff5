/*
 * Shows one free-text comment box for a sub-question and keeps it bound to Question.Value. Outside
 * review mode, each text change is written straight into the question. Losing focus publishes a
 * QuestionUpdatedMessage so listeners learn of the edit. In review mode the box is taller,
 * disabled and shown in black.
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
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class SubCommentControl : LinearLayout, View.IOnTouchListener
    {
        private QuestionDto Question;
        private EditText _txtComment;
        private bool _isReview;

        /// <summary>
        /// Builds a new binder on every access; it supplies localized texts such as the fallback
        /// hint.
        /// </summary>
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder(Constants.Instance.GeneralNamespace, Constants.Instance.ResourceFileName);

        public SubCommentControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {
            Question = question;
            _isReview = isReview;

            SetBackgroundResource(Android.Resource.Color.Transparent);

            this.Orientation = Android.Widget.Orientation.Horizontal;
            // The bottom gap is 10dp on tablets and 5dp on other devices.
            this.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };

            this.Focusable = true;
            this.FocusableInTouchMode = true;

            _txtComment = new EditText(context);
            _txtComment.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, Helper.ConvertDpToPx(60));
            _txtComment.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _txtComment.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            _txtComment.SetBackgroundResource(Resource.Drawable.border);
            _txtComment.Gravity = GravityFlags.Top;
            AddView(_txtComment);

            _txtComment.TextChanged += Text_TextChanged;
            _txtComment.FocusChange += EtAnswer_FocusChange;
            _txtComment.SetOnTouchListener(this);
            // Lets long text scroll within the box's fixed height.
            _txtComment.MovementMethod = ScrollingMovementMethod.Instance;

            if (_isReview)
            {
                // In review mode the box gets an 80dp height instead of 60dp.
                _txtComment.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, Helper.ConvertDpToPx(80));
            }

            PopulateControl();
        }

        private void PopulateControl()
        {
            // A null or empty value both give an empty box. Setting Text raises TextChanged, which
            // writes the same text back outside review mode.
            if (!string.IsNullOrEmpty(Question.Value))
            {
                _txtComment.Text = Question.Value;
            }
            else
            {
                _txtComment.Text = string.Empty;
            }

            if (_isReview)
            {
                _txtComment.Enabled = false;
                _txtComment.SetTextColor(Color.Black);
            }
            else
            {
                // The question's own hint is used if it has one; otherwise the localized
                // msgcomments text is used.
                _txtComment.Hint = Question.Hint ?? TextSource.GetText("msgcomments");
                _txtComment.Enabled = true;
            }
        }

        private void EtAnswer_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        private void Text_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // The guard keeps review mode from writing into the question, including during
            // PopulateControl's Text assignment.
            if (!_isReview)
                Question.Value = _txtComment.Text;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Keeps ancestors from intercepting the touch so the box can scroll its own text.
            // Returning false lets EditText handle the event as usual.
            v.Parent.RequestDisallowInterceptTouchEvent(true);
            _txtComment.SetTextIsSelectable(true);
            return false;
        }
    }
}
