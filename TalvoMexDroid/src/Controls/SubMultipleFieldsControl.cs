/*
 * Renders a numbered stack of free-text inputs for one question and keeps the question's Value in
 * step with them. Value is a list joined by "||". The constructor splits it, creates FieldsCount
 * rows and pre-fills each row from the piece at the same position. Every keystroke in any field
 * rebuilds Value from the non-empty fields in order, and leaving a field publishes a
 * QuestionUpdatedMessage through the messenger. In review mode the fields are shown but disabled,
 * with black text.
 */
using MvvmCross.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TalvoMex.Core.Messages;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;
using Calnetro.Core;
namespace TalvoMex.Droid.Controls
{
    public class SubMultipleFieldsControl : LinearLayout, View.IOnTouchListener
    {
        #region Instance variables
        QuestionDto Question;
        private List<EditText> _textFieldList = new List<EditText>();
        private LinearLayout _llContent;
        /// <summary>
        /// Holds the pieces of the stored answer, one per field position; it stays empty when Value
        /// is null or empty.
        /// </summary>
        private List<string> AvailableValues = new List<string>();
        private bool _isReview;
        private Context _context;
        #endregion

        #region Constants

        #endregion

        #region Static fields
        #endregion

        #region Constructors
        public SubMultipleFieldsControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {            
            Question = question;
            _isReview = isReview;
            _context = context;
            SetBackgroundResource(Android.Resource.Color.Transparent);
            Orientation = global::Android.Widget.Orientation.Vertical;
            LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)
            };

            Focusable = true;
            FocusableInTouchMode = true;

            _llContent = new LinearLayout(context);
            _llContent.Orientation = global::Android.Widget.Orientation.Vertical;
            _llContent.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            AddView(_llContent);

            if(!String.IsNullOrEmpty(Question.Value))
            {
                // Empty pieces are dropped, so "a||||b" yields two entries, "a" and "b".
                AvailableValues = Question.Value.Split("||", StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            
            // Numbering starts at 1 because the number is also shown as each row's label; with
            // FieldsCount at 0 or below no rows are made.
            for (int srNo = 1; srNo <= Question.FieldsCount; srNo++)
            {
                CreateTextField(srNo);
            }
        }
        #endregion

        #region Events

        #endregion

        #region Private or protected methods
        /// <summary>
        /// Gets the text source.
        /// </summary>
        /// <value>The text source.</value>
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder(Calnetro.Core.Constants.Instance.GeneralNamespace, Calnetro.Core.Constants.Instance.ResourceFileName);

        /// <summary>
        /// Builds one row from a number label and a scrollable input, then adds it to _llContent
        /// and to the field list. It fills the input from the stored answer and wires its handlers.
        /// It must run after AvailableValues is set, which the constructor ensures.
        /// </summary>
        void CreateTextField(int srNo)
        {
            LinearLayout llTextField = new LinearLayout(_context);
            llTextField.Orientation = global::Android.Widget.Orientation.Horizontal;
            llTextField.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(10) };
            _llContent.AddView(llTextField);

            TextView txtTextNo = new TextView(_context);
            txtTextNo.Text = srNo.ToString() + ".";
            txtTextNo.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            txtTextNo.SetTextColor(Android.Graphics.Color.Black);
            txtTextNo.Typeface = Helper.GetCustomRegularFont();
            txtTextNo.Gravity = GravityFlags.CenterHorizontal;
            // The fixed 30 dp column keeps the numbers aligned, so every input starts at the same
            // offset.
            txtTextNo.LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(30), LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Top
            };

            llTextField.AddView(txtTextNo);
            txtComment = new EditText(_context);
            txtComment.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, Helper.ConvertDpToPx(50));
            txtComment.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            txtComment.ImeOptions = ImeAction.Done;
            txtComment.SetBackgroundResource(TalvoMex.Droid.Resource.Drawable.rounded_edittext3);
            txtComment.Gravity = GravityFlags.Top;
            llTextField.AddView(txtComment);

            _textFieldList.Add(txtComment);

            txtComment.SetOnTouchListener(this);
            txtComment.MovementMethod = Android.Text.Method.ScrollingMovementMethod.Instance;

            // Row numbers are 1-based while AvailableValues is 0-based. For example, with Value
            // "a||b" and three fields, rows 1 and 2 show "a" and "b" and row 3 starts blank.
            int indx = srNo - 1;
            if (AvailableValues.Count > indx)
            {
                txtComment.Text = AvailableValues[indx];
            }

            if (_isReview)
            {
                txtComment.Enabled = false;
                txtComment.SetTextColor(Android.Graphics.Color.Black);
            }
            else
            {
                txtComment.Enabled = true;
            }

            // Rebuilds the whole answer from every field, not just this one, skipping blank
            // fields. Fields holding "a", "" and "c" give "a||c", and that value reloads into rows
            // 1 and 2.
            txtComment.TextChanged += (sender, e) =>
            {
                Question.Value = string.Empty;
                var filledTexts = _textFieldList.Where(x => !String.IsNullOrEmpty(x.Text)).Select(x => x.Text).ToList();
                Question.Value = String.Join("||", filledTexts);        
            };

            // Publishing only on focus loss sends one message per editing session rather than one
            // per keystroke; the message carries this control and the current question.
            txtComment.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish<QuestionUpdatedMessage>(new QuestionUpdatedMessage(this, Question));
                }
            };
        }

        /// <summary>
        /// Holds the most recently created input; each CreateTextField call replaces it, while
        /// every input remains in _textFieldList.
        /// </summary>
        EditText txtComment;
        /// <summary>
        /// Asks the parent not to intercept this touch, so the field's ScrollingMovementMethod can
        /// scroll its own text, and makes the text selectable. Returning false leaves the touch
        /// unconsumed, so the EditText still handles it normally.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            v.Parent.RequestDisallowInterceptTouchEvent(true);
            (v as EditText)?.SetTextIsSelectable(true);
            return false;
        }

        #endregion

        #region Static methods
        #endregion

        #region Static properties
        #endregion
    }
}
