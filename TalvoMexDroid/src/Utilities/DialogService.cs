/*
 * Builds and shows a confirmation dialog from the custom_dialog layout. It fills the title,
 * optional warning, message and up to three buttons from the arguments, and uses fixed labels when
 * an argument is empty. The layout is inflated against Helper.CurrentActivity, so the dialog
 * belongs to whatever activity that returns at call time. The positive and negative buttons
 * dismiss the dialog before running their callbacks, while the neutral button only dismisses it.
 * The resolver exposes a main-thread dispatcher, but the prompt does not marshal through it.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.CommonBusiness;
using MvvmCross.Localization;
using MvvmCross.Platform.Core;

namespace TalvoMex.Droid.Utilities
{

    public class DialogService : IDialogService
    {
        /// <summary>
        /// The dispatcher is looked up from the resolver on every read rather than cached.
        /// </summary>
        public IMvxMainThreadDispatcher Dispatcher => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMainThreadDispatcher>();

        public void ShowConfirmationPrompt(string message, System.Action positiveAction, string title = "", string warning = "", string positive = "", string negative = "", string neutral = "", System.Action negativeAction = null)
        {


            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(Helper.CurrentActivity);
            View view = LayoutInflater.From(Helper.CurrentActivity).Inflate(Resource.Layout.custom_dialog, null);
            TextView txtTitle = view.FindViewById<TextView>(Resource.Id.custom_dialog_title);
            TextView txtWarning = view.FindViewById<TextView>(Resource.Id.custom_dialog_warning);
            TextView txtMessage = view.FindViewById<TextView>(Resource.Id.custom_dialog_message);
            Button btnNeutral = view.FindViewById<Button>(Resource.Id.cd_neutral_button);
            Button btnNegative = view.FindViewById<Button>(Resource.Id.cd_negative_button);
            Button btnPositive = view.FindViewById<Button>(Resource.Id.cd_positive_button);

            // A null or empty title falls back to "CONFIRM". The negative and positive buttons
            // below likewise default to "No" and "Yes".
            txtTitle.Text = string.IsNullOrEmpty(title) ? "CONFIRM" : title;
            txtMessage.Text = message;
            // With no warning text the warning view is set to Gone, so it takes no space in the
            // layout.
            if (string.IsNullOrEmpty(warning))
            {
                txtWarning.Visibility = ViewStates.Gone;
            }
            else
            {
                txtWarning.Text = warning;
            }

            // The neutral button appears only when a label is supplied, so the dialog has two
            // buttons by default.
            if (string.IsNullOrEmpty(neutral))
            {
                btnNeutral.Visibility = ViewStates.Gone;
            }
            else
            {
                btnNeutral.Text = neutral;
            }

            btnNegative.Text = string.IsNullOrEmpty(negative) ? "No" : negative;
            btnPositive.Text = string.IsNullOrEmpty(positive) ? "Yes" : positive;

            dialogBuilder.SetView(view);
            var alertDialog = dialogBuilder.Create();
            alertDialog.Show();

            // Handlers are wired after Show. Each one closes over alertDialog so a click can
            // dismiss the dialog it belongs to.
            btnNeutral.Click += (s, e) =>
            {
                alertDialog.Dismiss();
            };

            btnNegative.Click += (s, e) =>
            {
                alertDialog.Dismiss();
                // negativeAction defaults to null, so with no callback the negative button just
                // closes the dialog.
                negativeAction?.Invoke();
            };

            btnPositive.Click += (s, e) =>
            {
                alertDialog.Dismiss();
                positiveAction?.Invoke();
            };

        }
    }
}
