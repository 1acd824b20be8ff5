/*
 * Turns BackgroundActivityMessage broadcasts, received on the main thread through the MvvmCross
 * messenger, into progress HUDs, alerts, success marks and toasts. A static counter tracks
 * activities that have started but not yet ended: each active message raises it and each end
 * message lowers it. The HUD is dismissed, and any closing notice shown, only when the count
 * returns to zero. One-shot notices undo their own increment at once because no end message
 * follows them. RestoreDialog redraws the last activity HUD while the count is still above zero.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Support.V7.App;
using AndroidHUD;
using TalvoMex.Droid.Utilities;
using Calnetro.Core;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Messages;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Localization;

namespace TalvoMex.Droid.Controls.Common
{
	public class CalnetroProgress
	{
		/// <summary>
		/// Static, so every instance shares one count of unfinished activities.
		/// </summary>
		private static int ShowCount = 0;
		private MvxSubscriptionToken _token;
		/// <summary>
		/// Remembered so RestoreDialog can redraw the most recent activity HUD.
		/// </summary>
		private BackgroundActivityMessage _lastMessage;

		public TimeSpan Timeout { get; set; }

		private object objLock = new object();
		public CalnetroProgress(IMvxMessenger messenger, ICalnetroPrompt prompt)
		{
			this.Prompt = prompt;
			_token = messenger.SubscribeOnMainThread<BackgroundActivityMessage>(OnMessageReceived);
			// Default duration for timed notices is two seconds.
			Timeout = TimeSpan.FromSeconds(2);
		}

		public IMvxLanguageBinder TextSource
		{
			get { return new MvxLanguageBinder(Calnetro.Core.Constants.Instance.GeneralNamespace, Calnetro.Core.Constants.Instance.ResourceFileName); }
		}

		public ICalnetroPrompt Prompt { get; set; }

		private void OnMessageReceived(BackgroundActivityMessage message)
		{
			lock (objLock)
			{
				_lastMessage = message;
				if (message.IsActive)
				{
					ShowCount++;
					Mvx.Trace($"ShowCount: {ShowCount}");
					// While a prompt is shown, nothing is drawn; the start is still counted, unless it is
					// a one-shot notice (see below).
					if (!this.Prompt.IsShown)
					{

						if (string.IsNullOrEmpty(message.Message))
						{
							// An empty message text falls back to the localized msgLoading string.
							AndHUD.Shared.Show(Helper.CurrentActivity, TextSource.GetText("msgLoading"), -1, message.MaskType);
						}
						else
						{
							switch (message.MessageType)
							{
								case MessageType.Activity:
									AndHUD.Shared.Show(Helper.CurrentActivity, message.Message, -1, message.MaskType);
									break;
								case MessageType.Alert:
									AlertDialog.Builder builder = new AlertDialog.Builder(Helper.CurrentActivity);
									builder.SetMessage(message.Message);
									builder.SetPositiveButton("OK", (sender, args) => { });
									builder.Show();
									ShowCount--;
									break;
								case MessageType.Success:
									AndHUD.Shared.ShowSuccessWithStatus(Helper.CurrentActivity, message.Message, AndroidHUD.MaskType.Black, Timeout);
									// The success HUD is dismissed after a fixed 2000 ms delay,
									// independent of Timeout.
									Task.Delay(2000).ContinueWith(task => AndHUD.Shared.Dismiss(Helper.CurrentActivity));
									ShowCount--;
									break;
								case MessageType.Toast:
									UserDialogs.Instance.Toast(message.Message, Timeout);
									ShowCount--;
									break;
								case MessageType.Error:
									// No end message may follow, so the error closes itself after Timeout.
									AndHUD.Shared.Show(Helper.CurrentActivity, message.Message, -1, message.MaskType, Timeout);
									ShowCount--;
									break;
								default:
									AndHUD.Shared.Show(Helper.CurrentActivity, TextSource.GetText("msgLoading"), -1, message.MaskType);
									break;
							}
						}
					}
					// A one-shot notice gets no end message under a prompt either, so its start is
					// undone here as in the switch above.
					else if (!string.IsNullOrEmpty(message.Message) && message.MessageType != MessageType.Activity && message.MessageType != MessageType.Info)
					{
						ShowCount--;
					}
				}
				else
				{
					// For example, two starts raise the count to 2; the first end lowers it to 1
					// and the HUD stays, and the second end reaches 0 and dismisses it.
					ShowCount--;
					Mvx.Trace($"ShowCount: {ShowCount}");
					if (ShowCount == 0)
					{
						AndHUD.Shared.Dismiss();
						switch (message.MessageType)
						{
							case MessageType.Alert:
								AlertDialog.Builder builder = new AlertDialog.Builder(Helper.CurrentActivity);
								builder.SetMessage(message.Message);
								builder.SetPositiveButton("OK", (sender, args) => { });
								builder.Show();
								break;
							case MessageType.Success:
								AndHUD.Shared.ShowSuccessWithStatus(Helper.CurrentActivity, message.Message, AndroidHUD.MaskType.Black, Timeout);
								break;
							case MessageType.Toast:
								AndHUD.Shared.ShowToast(Helper.CurrentActivity, message.Message, AndroidHUD.MaskType.Black, Timeout, true);
								break;
							default:
								break;
						}
					}
				}
			}
		}

		public void RestoreDialog()
		{
			lock (objLock)
			{
				// Only an Activity message is redrawn; one-shot notices are never replayed.
				if (ShowCount > 0 && _lastMessage != null && _lastMessage.MessageType == MessageType.Activity)
				{
					// Uses the stored text, or msgLoading when that text is empty.
					var message = !string.IsNullOrEmpty(_lastMessage.Message) ? _lastMessage.Message : TextSource.GetText("msgLoading");

					AndHUD.Shared.Show(Helper.CurrentActivity, message, -1,
						_lastMessage.MaskType);
				}
			}
		}
	}
}
