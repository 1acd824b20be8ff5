// The host launcher's driver (a stand-in for the Android host, not app code): starts the app's launcher
// activity with its data in a given folder, delivers one command at a time (tap, type, back, home, open,
// menu, offline/online: the device's network) on the main thread, waits until the app is idle and describes
// the screen. The host program and the tests drive the app through it.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Realms;

namespace TalvoMex.Host
{
    public class HostDriver
    {
        /// <summary>Starts the app as its launcher icon does, keeping its data in dataFolder.</summary>
        public string Start(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            System.Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(dataFolder));
            Looper.PrepareMainLooper();
            // A start is a new process: the forms upload timer the last run's Home started ends with it.
            if (MvvmCross.Platform.Mvx.CanResolve<TalvoMex.Core.Forms.Contract.IFormsService>())
                MvvmCross.Platform.Mvx.Resolve<TalvoMex.Core.Forms.Contract.IFormsService>().Timer?.Stop();
            ActivityStack.Clear();
            Realm.Reset();
            ExceptionPolicy.Reset();
            Calnetro.Core.Session.BaseAppSession.Current.Clear();
            AndroidHUD.AndHUD.Shared.Dismiss();
            ActivityStack.StartMainLauncher(typeof(TalvoMex.Droid.Setup).Assembly);
            return Idle();
        }

        /// <summary>Runs one command line and answers the screen that follows, or an error line.</summary>
        public string Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1] : "";
            bool done;
            switch (parts[0])
            {
                case "tap":
                    done = HostScreen.Tap(HostScreen.Find(argument));
                    break;
                case "type":
                    // A target with spaces is quoted: type "Name of the school" Sunrise School
                    var target = argument.StartsWith("\"") ? argument.Substring(1).Split(new[] { "\" " }, 2, StringSplitOptions.None) : argument.Split(new[] { ' ' }, 2);
                    done = HostScreen.Type(HostScreen.Find(target[0]), target.Length > 1 ? target[1] : "");
                    break;
                case "back":
                    ActivityStack.Back();
                    done = true;
                    break;
                case "menu":
                    done = HostScreen.TapMenuItem(argument);
                    break;
                case "home":
                    HostScreen.Activity?.MoveTaskToBack(true);
                    done = true;
                    break;
                case "open":
                    ActivityStack.BringToFront();
                    done = true;
                    break;
                case "offline":
                case "online":
                    ((Plugin.Connectivity.ConnectivityImplementation)Plugin.Connectivity.CrossConnectivity.Current).IsConnected = parts[0] == "online";
                    done = true;
                    break;
                case "":
                    done = true;
                    break;
                default:
                    return "? commands: tap <id or text> | type <id or \"text\"> <text> (\"a > b\": the first b after a) | back | menu <item> | home | open | offline | online | quit";
            }
            var screen = Idle();
            return done ? screen : "! nothing to " + line.Trim() + "\n" + screen;
        }

        string Idle()
        {
            Looper.RunUntilIdle();
            return Describe();
        }

        /// <summary>The activity, each shown view with an id, text or hint and each edit field (id, type, text), then
        /// dialogs, HUD message and toast.</summary>
        public static string Describe()
        {
            var text = new StringBuilder();
            var activity = HostScreen.Activity;
            text.AppendLine("== " + (activity == null ? "(app closed)" : ActivityStack.IsInBackground ? activity.GetType().Name + " (in background)" : activity.GetType().Name));
            if (activity != null)
                Append(text, activity.ContentRoot, "");
            foreach (var dialog in HostScreen.Dialogs)
            {
                text.AppendLine("-- dialog");
                Append(text, dialog.DecorView, "  ");
            }
            if (HostScreen.HudMessage != null)
                text.AppendLine("-- hud: " + HostScreen.HudMessage);
            foreach (var toast in new[] { HostScreen.LastToast, ((Acr.UserDialogs.UserDialogsImplementation)Acr.UserDialogs.UserDialogs.Instance).LastToast })
                if (toast != null)
                    text.AppendLine("-- toast: " + toast);
            return text.ToString();
        }

        static void Append(StringBuilder text, View root, string indent)
        {
            foreach (var node in HostScreen.Walk(root).Where(n => n.IsShown && (n.Id != null || !string.IsNullOrEmpty(n.Text) || !string.IsNullOrEmpty(n.Hint) || n.View is EditText)))
                text.AppendLine(indent + new string(' ', node.Depth) + (node.Id ?? "-") + " " + node.Type
                    + (node.Text == null ? "" : " \"" + node.Text + "\"")
                    + (string.IsNullOrEmpty(node.Hint) ? "" : " hint=\"" + node.Hint + "\"")
                    + (node.Checked == null ? "" : node.Checked.Value ? " [x]" : " [ ]")
                    + (node.Enabled ? "" : " (disabled)"));
        }
    }
}
