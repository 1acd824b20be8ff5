/*
 * Builds a horizontal row that flags a mandatory field: a red alert icon, followed by red
 * localized "mandatory field" text that fills the remaining width. The constructor also creates a
 * styled "next incomplete question" button whose click publishes a NextIncompleteQuestionMessage
 * through the messenger from the resolver. Only the icon and the text are added to the row here;
 * the button is a public field.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TalvoMex.Core;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class NextIncompleteQuestionControl : LinearLayout
    {
        ImageView _ivMandatory;
        TextView _txtMandatory;
        public Button _btnNextQuestion;

        /// <summary>
        /// Each read creates a new binder over the general namespace and resource file from
        /// Constants.Instance; the constructor reads it twice.
        /// </summary>
        public IMvxLanguageBinder TextSource
        {
            get
            {
                return new MvxLanguageBinder(Calnetro.Core.Constants.Instance.GeneralNamespace, Calnetro.Core.Constants.Instance.ResourceFileName);
            }
        }

        public NextIncompleteQuestionControl(Context context) : base(context)
        {
            this.Orientation = Orientation.Horizontal;
            // On tablets the bottom and start margins grow from 5 dp to 10 dp; the top margin is
            // 10 dp either way.
            this.LayoutParameters = new LinearLayout.LayoutParams(
                LayoutParams.MatchParent,
                LayoutParams.WrapContent)
            {
                TopMargin = Helper.IsTabletDevice() ? 10.dpToPx() : 10.dpToPx(),
                BottomMargin = Helper.IsTabletDevice() ? 10.dpToPx() : 5.dpToPx(),
                MarginStart = Helper.IsTabletDevice() ? 10.dpToPx() : 5.dpToPx(),
            };
            this._ivMandatory = new ImageView(context)
            {
                LayoutParameters = new LayoutParams(
                    20.ConvertDpToPx(),
                    20.ConvertDpToPx())
                {
                    RightMargin = Helper.IsTabletDevice() ? 10.dpToPx() : 5.dpToPx()
                }
            };
            _ivMandatory.SetImageDrawable(context.GetDrawable(Resource.Drawable.RedAlert));

            // A weight of 1 makes the text take whatever width the 20 dp icon and its margins
            // leave in the row.
            _txtMandatory = new TextView(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
                {
                    RightMargin = Helper.IsTabletDevice() ? 10.dpToPx() : 5.dpToPx(),
                    LeftMargin = Helper.IsTabletDevice() ? 10.dpToPx() : 5.dpToPx(),
                    Weight = 1.0f,
                    Gravity = GravityFlags.CenterVertical,
                }
            };
            _txtMandatory.SetTextColor(Color.Red);
            _txtMandatory.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _txtMandatory.Text = TextSource.GetText("msgMandatoryField");
            _txtMandatory.Typeface = Helper.GetCustomRegularFont();

            // The button has a fixed 35 dp height, with its width wrapping the label.
            _btnNextQuestion = new Button(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.WrapContent,
                    35.ConvertDpToPx()),
            };

            _btnNextQuestion.Text = TextSource.GetText("msgNextIncompleteQues");
            _btnNextQuestion.SetTextColor(Color.White);
            _btnNextQuestion.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _btnNextQuestion.SetAllCaps(false);
            _btnNextQuestion.SetBackgroundResource(Resource.Drawable.custom_round_background_blue);
            var img = context.Resources.GetDrawable(Resource.Drawable.ic_arrow_down_direction);

            // The down-arrow drawable sits at the end of the label, at its intrinsic size.
            _btnNextQuestion.SetCompoundDrawablesWithIntrinsicBounds(null, null, img, null);

            this.AddView(_ivMandatory);
            this.AddView(_txtMandatory);

            _btnNextQuestion.Click += (sender, e) =>
            {
                // The message carries this row as its sender.
                Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new NextIncompleteQuestionMessage(this));
            };
        }
    }
}
