// Stand-in for Android.App: Activity (lifecycle, content view, options menu, shown dialogs), the
// [Activity] attribute, Application.Context, Dialog / AlertDialog(.Builder) / DatePickerDialog /
// TimePickerDialog (shown on the owning activity, with tappable Button views that call the handler and then
// dismiss), and ActivityStack: the back stack the host and the MvvmCross presenter drive.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>The application context.</summary>
        public static Context Context { get; } = new Application();
    }

    public class Activity : ContextThemeWrapper
    {
        internal enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

        readonly List<Dialog> dialogs = new List<Dialog>();
        Menu optionsMenu;
        internal State state;

        public Activity()
        {
            var attribute = GetType().GetCustomAttribute<ActivityAttribute>(false);
            Title = attribute?.Label;
            NoHistory = attribute?.NoHistory ?? false;
            ContentRoot = new FrameLayout(this) { Id = Android.Resource.Id.Content };
        }

        /// <summary>The window content: SetContentView puts the layout in here (host: walk it to print the screen).</summary>
        public FrameLayout ContentRoot { get; }

        public Intent Intent { get; set; }

        public string Title { get; set; }

        public bool NoHistory { get; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed => state == State.Destroyed;

        public bool IsResumed => state == State.Resumed;

        public bool IsChangingConfigurations => false;

        public ScreenOrientation RequestedOrientation { get; set; }

        public View CurrentFocus => ContentRoot.FindFocus();

        public MenuInflater MenuInflater => new MenuInflater(this);

        /// <summary>The options menu built by OnCreateOptionsMenu after the first resume (host: its items are tappable).</summary>
        public IMenu OptionsMenu => optionsMenu;

        /// <summary>Dialogs and windows shown on this activity, oldest first (host: the last one takes input).</summary>
        public IReadOnlyList<Dialog> Dialogs => dialogs.ToArray();

        public Dialog TopDialog => dialogs.LastOrDefault();

        internal void AddDialog(Dialog dialog) => dialogs.Add(dialog);

        internal void RemoveDialog(Dialog dialog) => dialogs.Remove(dialog);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => ActivityStack.Finish(this);

        public bool MoveTaskToBack(bool nonRoot)
        {
            ActivityStack.MoveTaskToBack();
            return true;
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnTrimMemory(TrimMemory level)
        {
        }

        /// <summary>Delivers a touch to the content views (the host's taps come through here).</summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev) => ContentRoot.DispatchTouchEvent(ev) || OnTouchEvent(ev);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public void RunOnUiThread(Action action) => Looper.RunOnMainThread(action);

        public virtual void SetContentView(int layoutResID)
        {
            ContentRoot.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, ContentRoot, true);
        }

        public virtual void SetContentView(View view)
        {
            ContentRoot.RemoveAllViews();
            ContentRoot.AddView(view);
        }

        public View FindViewById(int id) => ContentRoot.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => ContentRoot.FindViewById<T>(id);

        // ---- lifecycle steps, driven by ActivityStack ----

        internal void PerformCreate()
        {
            state = State.Created;
            Plugin.CurrentActivity.CrossCurrentActivity.Track(this);
            OnCreate(null);
            LifecycleChanged(State.Created);
        }

        internal void PerformStart()
        {
            OnStart();
            state = State.Started;
        }

        internal void PerformResume()
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Track(this);
            OnResume();
            state = State.Resumed;
            LifecycleChanged(State.Resumed);
            if (optionsMenu == null)
            {
                optionsMenu = new Menu();
                OnCreateOptionsMenu(optionsMenu);
            }
        }

        internal void PerformPause()
        {
            OnPause();
            state = State.Paused;
            LifecycleChanged(State.Paused);
        }

        internal void PerformStop()
        {
            OnStop();
            state = State.Stopped;
        }

        internal void PerformDestroy()
        {
            dialogs.Clear();
            OnDestroy();
            state = State.Destroyed;
            LifecycleChanged(State.Destroyed);
        }

        /// <summary>Hook for FragmentActivity to take its fragments along.</summary>
        internal virtual void LifecycleChanged(State newState)
        {
        }
    }

    /// <summary>
    /// The task's back stack. Every change (start, finish, back-to-front) runs from the main-thread queue, as
    /// on Android, so the host pumps <see cref="Looper.RunUntilIdle"/> after asking for one. Starting runs
    /// OnCreate, OnStart, OnResume on the new activity after pausing the one below, which is then stopped (and
    /// finished if it is [Activity(NoHistory = true)]); finishing runs OnPause, OnStop, OnDestroy and resumes the
    /// activity below.
    /// </summary>
    public static class ActivityStack
    {
        static readonly List<Activity> activities = new List<Activity>();
        static readonly object gate = new object();

        /// <summary>All live activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get { lock (gate) return activities.ToArray(); }
        }

        /// <summary>The top activity that is not finishing (null once the app has closed).</summary>
        public static Activity Current
        {
            get { lock (gate) return activities.LastOrDefault(a => !a.IsFinishing); }
        }

        /// <summary>Set by MoveTaskToBack: the top activity is stopped until <see cref="BringToFront"/>.</summary>
        public static bool IsInBackground { get; private set; }

        /// <summary>Starts the activity marked [Activity(MainLauncher = true)] in the assembly.</summary>
        public static Activity StartMainLauncher(Assembly assembly)
        {
            var type = assembly.GetTypes().FirstOrDefault(t =>
                typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true)
                ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] in " + assembly.GetName().Name);
            return Start(type);
        }

        public static Activity Start(Type activityType, Bundle extras = null) =>
            Start(new Intent(null, activityType) { Extras = extras });

        /// <summary>Creates the activity the intent names (public parameterless constructor) and pushes it.</summary>
        public static Activity Start(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            Push(activity, intent);
            return activity;
        }

        /// <summary>Pushes an activity instance; its lifecycle runs from the main-thread queue.</summary>
        public static void Push(Activity activity, Intent intent = null)
        {
            Looper.EnsurePrepared();
            activity.Intent = intent ?? activity.Intent ?? new Intent(activity, activity.GetType());
            Looper.Post(() =>
            {
                lock (gate)
                    activities.Add(activity);
                IsInBackground = false;
                Settle(activity);
            });
        }

        /// <summary>Finishes an activity (what Activity.Finish does).</summary>
        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Looper.Post(() => Settle(null));
        }

        /// <summary>Forgets every activity without running its lifecycle: the process has ended.</summary>
        public static void Clear()
        {
            lock (gate)
                activities.Clear();
            IsInBackground = false;
        }

        /// <summary>
        /// The back key: cancels the top dialog if it is cancelable (a non-cancelable one ignores it), else calls
        /// OnBackPressed on the current activity. Call on the main thread.
        /// </summary>
        public static void Back()
        {
            var activity = Current;
            if (activity == null)
                return;
            var dialog = activity.TopDialog;
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                return;
            }
            activity.OnBackPressed();
        }

        internal static void MoveTaskToBack()
        {
            IsInBackground = true;
            Looper.Post(() => Settle(null));
        }

        /// <summary>Brings the app back from MoveTaskToBack (resumes the top activity).</summary>
        public static void BringToFront()
        {
            IsInBackground = false;
            Looper.Post(() => Settle(null));
        }

        static void Settle(Activity created)
        {
            foreach (var activity in Activities)
                if (activity != Current && activity.state == Activity.State.Resumed)
                    activity.PerformPause();
            if (created != null && created.state == Activity.State.New)
                created.PerformCreate();

            var top = IsInBackground ? null : Current;
            if (top != null)
            {
                if (top.state == Activity.State.Created || top.state == Activity.State.Stopped)
                    top.PerformStart();
                if (top.state == Activity.State.Started || top.state == Activity.State.Paused)
                    top.PerformResume();
            }
            top = IsInBackground ? null : Current;
            foreach (var activity in Activities)
            {
                if (activity == top)
                    continue;
                if (activity.state == Activity.State.Resumed)
                    activity.PerformPause();
                if (activity.state == Activity.State.Started || activity.state == Activity.State.Paused)
                    activity.PerformStop();
                if (activity.NoHistory && !activity.IsFinishing && activity != Current)
                    activity.IsFinishing = true;
            }
            foreach (var activity in Activities.Where(a => a.IsFinishing))
            {
                if (activity.state == Activity.State.Resumed)
                    activity.PerformPause();
                if (activity.state == Activity.State.Started || activity.state == Activity.State.Paused)
                    activity.PerformStop();
                if (activity.state != Activity.State.Destroyed)
                    activity.PerformDestroy();
                lock (gate)
                    activities.Remove(activity);
            }
        }
    }

    /// <summary>A window on the owning activity. Show/Dismiss run on the main thread.</summary>
    public class Dialog : Java.Lang.Object
    {
        View decorView;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public Activity OwnerActivity { get; private set; }

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        /// <summary>Title and message for the host (null when the dialog has none).</summary>
        public virtual string Title => null;

        public virtual string Message => null;

        /// <summary>The window's views (title, message, custom view and buttons for an alert).</summary>
        public View DecorView => decorView ?? (decorView = CreateContent());

        internal virtual View CreateContent() => new FrameLayout(Context);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public virtual void Show() => Looper.RunOnMainThread(() =>
        {
            if (IsShowing)
                return;
            var view = DecorView;
            // A dialog on a finished activity (Android would refuse it) shows on the current one.
            OwnerActivity = Context?.FindActivity();
            if (OwnerActivity == null || OwnerActivity.IsDestroyed || OwnerActivity.IsFinishing)
                OwnerActivity = ActivityStack.Current;
            IsShowing = true;
            OwnerActivity?.AddDialog(this);
        });

        public virtual void Dismiss() => Looper.RunOnMainThread(() =>
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            OwnerActivity?.RemoveDialog(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        });

        public virtual void Cancel() => Looper.RunOnMainThread(() =>
        {
            if (!IsShowing)
                return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        });
    }

    /// <summary>What an alert builder collects; builds the alert's views. Shared by both AlertDialog flavours.</summary>
    internal sealed class AlertParams
    {
        public string Title;
        public string Message;
        public View View;
        public bool Cancelable = true;
        public List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

        public void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons.RemoveAll(b => b.Which == which);
            Buttons.Add((which, text, handler));
        }

        public AlertParams Copy()
        {
            var copy = (AlertParams)MemberwiseClone();
            copy.Buttons = Buttons.ToList();
            return copy;
        }

        /// <summary>Title, message, custom view, then the buttons (neutral, negative, positive); a button calls its handler and dismisses.</summary>
        public View Build(Dialog dialog)
        {
            var context = dialog.Context;
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            if (!string.IsNullOrEmpty(Title))
                root.AddView(new TextView(context) { Id = Android.Resource.Id.Title, Text = Title });
            if (!string.IsNullOrEmpty(Message))
                root.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = Message });
            if (View != null)
            {
                (View.Parent as ViewGroup)?.RemoveView(View);
                root.AddView(View);
            }
            if (Buttons.Count > 0)
            {
                var bar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
                foreach (var b in Buttons.OrderBy(b => -b.Which == 3 ? 0 : -b.Which == 2 ? 1 : 2))
                {
                    var button = new Button(context)
                    {
                        Id = b.Which == -1 ? Android.Resource.Id.Button1 : b.Which == -2 ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3,
                        Text = b.Text,
                    };
                    var which = b;
                    button.Click += (s, e) =>
                    {
                        which.Handler?.Invoke(dialog, new DialogClickEventArgs(which.Which));
                        dialog.Dismiss();
                    };
                    bar.AddView(button);
                }
                root.AddView(bar);
            }
            return root;
        }
    }

    public class AlertDialog : Dialog
    {
        internal readonly AlertParams P;

        protected AlertDialog(Context context) : base(context)
        {
            P = new AlertParams();
        }

        internal AlertDialog(Context context, AlertParams p) : base(context)
        {
            P = p.Copy();
            SetCancelable(p.Cancelable);
        }

        public override string Title => P.Title;

        public override string Message => P.Message;

        internal override View CreateContent() => P.Build(this);

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly AlertParams p = new AlertParams();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetTitle(string title)
            {
                p.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                p.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                p.View = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                p.Cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                p.SetButton(-1, text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                p.SetButton(-2, text, handler);
                return this;
            }

            public AlertDialog Create() => CreateDialog(context, p);

            internal virtual AlertDialog CreateDialog(Context context, AlertParams p) => new AlertDialog(context, p);

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>An edit field holding the date as yyyy-MM-dd (the host types into it) with OK and Cancel.</summary>
    public class DatePickerDialog : AlertDialog
    {
        readonly EditText field;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            field = new EditText(context) { Id = Android.Resource.Id.Edit, Hint = "yyyy-MM-dd" };
            UpdateDate(year, monthOfYear, dayOfMonth);
            P.View = field;
            P.SetButton(-1, "OK", (s, e) =>
            {
                var formats = new[] { "yyyy-MM-dd", "dd/MM/yyyy", "d/M/yyyy" };
                if (DateTime.TryParseExact(field.Text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    callBack?.Invoke(this, new DateSetEventArgs(date.Year, date.Month - 1, date.Day));
            });
            P.SetButton(-2, "Cancel", null);
        }

        /// <summary>Month is zero-based, as on Android.</summary>
        public void UpdateDate(int year, int month, int dayOfMonth) =>
            field.Text = new DateTime(year, month + 1, dayOfMonth).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    /// <summary>An edit field holding the time as HH:mm (the host types into it) with OK and Cancel.</summary>
    public class TimePickerDialog : AlertDialog
    {
        readonly EditText field;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            field = new EditText(context) { Id = Android.Resource.Id.Edit, Hint = "HH:mm" };
            UpdateTime(hourOfDay, minute);
            P.View = field;
            P.SetButton(-1, "OK", (s, e) =>
            {
                if (DateTime.TryParseExact(field.Text.Trim(), new[] { "H:mm", "HH:mm", "H:m" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
                    callBack?.Invoke(this, new TimeSetEventArgs(time.Hour, time.Minute));
            });
            P.SetButton(-2, "Cancel", null);
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour) => field.Text = $"{hourOfDay:00}:{minuteOfHour:00}";

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
