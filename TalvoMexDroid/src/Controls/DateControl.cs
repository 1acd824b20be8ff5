/*
 * Shows a single date answer as a read-only text field inside a labelled input layout, and tapping
 * the field opens a date picker. A picked date goes into the field and into Question.Value as
 * dd/MM/yyyy text, and a QuestionUpdatedMessage is sent through the messenger. PopulateControl
 * copies Question.Value back into the field, locks the field in review mode and uses the question
 * label as the floating hint. Update runs PopulateControl again after the base update.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Calnetro.Core.Core.Resolver;
using MvvmCross.Plugins.Messenger;

namespace TalvoMex.Droid.Controls
{
        public class DateControl : FormBaseControl
        {
                TextInputEditText _txtDate;
                TextInputLayout _tlDate;
                DatePickerDialog _datePickerDialog;

                public DateControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
                {
                        // The field sits inside _tlDate, which goes into the base content layout,
                        // so the layout's floating hint takes the place of the question row hidden
                        // below.
                        _txtDate = new TextInputEditText(context);
                        _txtDate.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
                        _txtDate.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                        _txtDate.Hint = TextSource.GetText("msgEnterAnswer");
                        // Set font size of Date text according to the device type
                        _txtDate.TextSize = Helper.IsTabletDevice() ? 20 : 16;
                        _txtDate.Typeface = Helper.GetCustomRegularFont();
                        _txtDate.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                        _txtDate.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorAccent);
                        _txtDate.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(40), Helper.ConvertDpToPx(15));
                        _tlDate = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.EditTextTheme)) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
                        _tlDate.AddView(_txtDate);
                        _llContent.AddView(_tlDate);

                        // The picker's starting date is read once, when the control is built, from
                        // the UTC clock. Android counts months from zero, so March is passed as 2.
                        _datePickerDialog = new DatePickerDialog(context, (sender, args) =>
                        {
                                // Invariant culture keeps the digits and slashes fixed whatever
                                // the device locale, so 5 March 2024 becomes 05/03/2024.
                                _txtDate.Text = args.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                                Question.Value = _txtDate.Text;
                                // Set Colour of Bottom line accent to default black,
                                _txtDate.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorPrimaryDark);
                                // Listeners hear of a change only here, after Question.Value is
                                // set. Reloading through PopulateControl publishes nothing.
                                CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                        }, DateTime.UtcNow.Year, DateTime.UtcNow.Month - 1, DateTime.UtcNow.Day);

                        _txtDate.Click += (sender, args) => {
                                _datePickerDialog.Show();
                        };
                        _llQuestion.Visibility = ViewStates.Gone;
                        PopulateControl();
                }

                protected override void PopulateControl()
                {
                        base.PopulateControl();
                        // With focus blocked, the keyboard never opens and a tap reaches the Click
                        // handler, so a date can only come from the picker.
                        _txtDate.Focusable = false;
                        // A null or empty value empties the field, so an Update that removes the
                        // answer also removes a date shown earlier.
                        if (!String.IsNullOrEmpty(Question.Value))
                        {
                                _txtDate.Text = Question.Value;
                        }
                        else
                        {
                                _txtDate.Text = string.Empty;
                        }

                        if (IsReview)
                        {
                                _txtDate.Enabled = false;
                                // The disabled text is drawn in black so a reviewed answer stays
                                // readable.
                                _txtDate.SetTextColor(Android.Graphics.Color.Black);
                        }

                        _tlDate.Hint = Question.Label ?? TextSource.GetText("msgEnterAnswer");
                }

                public override void Update(QuestionDto question)
                {
                        base.Update(question);
                        PopulateControl();
                }
        }
}
