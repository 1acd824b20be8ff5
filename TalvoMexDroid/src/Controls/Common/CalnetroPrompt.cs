/*
 * Shows modal Android alert, confirm and text-input dialogs on the current activity's UI thread
 * and reports the tapped button to a callback or through a task. Each dialog is built from scratch
 * inside a UI-thread action and stored in the shared dialog field. It is made non-cancelable, so
 * its buttons are the way to close it. The single-action overloads and the async variants all go
 * through the callback-taking Confirm, Alert and Input methods. Each button handler runs the
 * caller's callback first, then subscribes OnDismiss and dismisses, which clears the field and
 * IsShown.
 */
using Android.Content;
using Android.Support.V7.App;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using Java.Util;
using System;
using System.Threading.Tasks;
using Calnetro.Core.CommonBusiness;

namespace TalvoMex.Droid.Controls.Common
{
	public class CalnetroPrompt : ICalnetroPrompt
	{

		AlertDialog.Builder dialog;
		Java.Util.Timer _timer;
		private bool dismissing;
		public bool IsShown { get; set; }

		public CalnetroPrompt()
		{
		}

		public void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel")
		{
			// Wraps the single-action callback so it runs only on OK; a Cancel answer is dropped
			// silently.
			Confirm(message, confirmed => { if (confirmed) okClicked(); }, title, okButton, cancelButton);
		}

		/// <summary>
		/// Runs only after a button has already invoked the caller's callback, so IsShown is still
		/// true while that callback executes.
		/// </summary>
		void OnDismiss(object sender, EventArgs e)
		{
			dismissing = true;

			if (dialog != null)
			{
				dialog = null;
			}

			dismissing = false;
			IsShown = false;
		}

		/// <summary>
		/// RunOnUiThread runs the action at once when called on the UI thread and queues it
		/// otherwise, so IsShown may still be false when this method returns.
		/// </summary>
		public void Confirm(string message, Action<bool> answer, string title = null, string okButton = "OK", string cancelButton = "Cancel")
		{

			Helper.CurrentActivity.RunOnUiThread(() =>
			{
				IsShown = true;
				dialog = new AlertDialog.Builder(Helper.CurrentActivity);
				dialog.SetTitle(title ?? string.Empty);
				dialog.SetMessage(message);
				// Back presses and outside taps don't close the dialog, so the answer comes from
				// one of the two buttons.
				dialog.SetCancelable(false);
				dialog.SetPositiveButton(okButton, (sender, e) =>
				{
					// The answer is delivered before the dismiss listener is attached and the
					// dialog is closed.
					answer(true);
					(sender as AlertDialog).DismissEvent += OnDismiss;
					(sender as AlertDialog).Dismiss();
				});
				dialog.SetNegativeButton(cancelButton, (sender, e) =>
				{
					answer(false);
					(sender as AlertDialog).DismissEvent += OnDismiss;
					(sender as AlertDialog).Dismiss();
				});
				dialog.Show();
			});
		}

		public Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel")
		{
			// The task completes only when a button is tapped, with true for OK and false for
			// Cancel.
			var tcs = new TaskCompletionSource<bool>();
			Confirm(message, confirmed => tcs.SetResult(confirmed), title, okButton, cancelButton);
			return tcs.Task;
		}

		public void Alert(string message, Action done = null, string title = "", string okButton = "OK")
		{
			Helper.CurrentActivity.RunOnUiThread(() =>
			{
				IsShown = true;
				dialog = new AlertDialog.Builder(Helper.CurrentActivity);
				dialog.SetTitle(title ?? string.Empty);
				dialog.SetMessage(message);
				dialog.SetCancelable(false);
				dialog.SetPositiveButton(okButton, (sender, e) =>
				{
					done?.Invoke();
					(sender as AlertDialog).DismissEvent += OnDismiss;
					(sender as AlertDialog).Dismiss();
				});


				dialog.Show();
			});
		}

		public Task AlertAsync(string message, string title = "", string okButton = "OK")
		{
			// Completed with null because only the completion matters to the returned Task, not a
			// value.
			var tcs = new TaskCompletionSource<object>();
			Alert(message, () =>
			{
				tcs.SetResult(null);
			}, title, okButton);
			return tcs.Task;
		}

		public void Input(string message, Action<string> okClicked, string placeholder = null, string title = null, string okButton = "OK", string cancelButton = "Cancel")
		{
			// Drops the text when Cancel is chosen, so okClicked only ever sees text from an OK
			// tap.
			Input(message, (ok, text) => { if (ok) okClicked(text); }, placeholder, title, okButton, cancelButton);
		}

		public void Input(string message, Action<bool, string> answer, string placeholder = null, string title = null, string okButton = "OK", string cancelButton = "Cancel")
		{
			Helper.CurrentActivity.RunOnUiThread(() =>
			{
				IsShown = true;
				// Both button handlers capture this EditText and read its text at the moment they
				// are tapped.
				var input = new EditText(Helper.CurrentActivity);
				input.Hint = placeholder;

				dialog = new AlertDialog.Builder(Helper.CurrentActivity);
				dialog.SetCancelable(false);
				dialog.SetTitle(title ?? string.Empty);
				dialog.SetMessage(message);
				dialog.SetView(input);
				dialog.SetPositiveButton(okButton, (sender, args) =>
				{
					if (answer != null)
					{
						answer(true, input.Text);
					}
					(sender as AlertDialog).DismissEvent += OnDismiss;
					(sender as AlertDialog).Dismiss();
				});
				dialog.SetNegativeButton(cancelButton, (sender, args) =>
				{
					if (answer != null)
					{
						// Cancel still passes along whatever was typed, paired with false.
						answer(false, input.Text);
					}
					(sender as AlertDialog).DismissEvent += OnDismiss;
					(sender as AlertDialog).Dismiss();
				});
				dialog.Show();
			});

		}

		public Task<PromptResponse> InputAsync(string message, string placeholder = null, string title = null, string okButton = "OK", string cancelButton = "Cancel")
		{
			var tcs = new TaskCompletionSource<PromptResponse>();
			Input(message, (ok, text) =>
			{
				// Packs the button choice and the text into one PromptResponse; after Cancel, Text
				// still holds the typed input.
				tcs.SetResult(new PromptResponse { Ok = ok, Text = text });
			}, placeholder, title, okButton, cancelButton);
			return tcs.Task;
		}
	}
}
