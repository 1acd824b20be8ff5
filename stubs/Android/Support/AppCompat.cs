// Stand-in for the Android support libraries' activity side: V4 FragmentActivity / Fragment / ContextCompat,
// V7 AppCompatActivity (support action bar from a Toolbar), ActionBar and the support AlertDialog, plus the
// imported-but-unused namespaces V4.Widget, V4.Content.Res and Design.Internal.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    /// <summary>Hosts fragments: <see cref="ShowFragment"/> puts a fragment's view in a container and takes it through the activity's lifecycle.</summary>
    public class FragmentActivity : Activity
    {
        readonly List<(Fragment Fragment, ViewGroup Container)> fragments = new List<(Fragment, ViewGroup)>();

        /// <summary>The fragments shown, in the order they were added.</summary>
        public IReadOnlyList<Fragment> Fragments => fragments.Select(f => f.Fragment).ToArray();

        /// <summary>
        /// Replaces whatever fragment is in the container (by view id; 0 = the content root) with this one:
        /// OnCreate, OnCreateView (its view is added to the container), and OnResume when the activity is resumed.
        /// </summary>
        public void ShowFragment(Fragment fragment, int containerViewId = 0)
        {
            var container = containerViewId == 0 ? ContentRoot : FindViewById<ViewGroup>(containerViewId)
                ?? throw new ArgumentException("No container view with id " + containerViewId);
            foreach (var old in fragments.Where(f => f.Container == container).ToArray())
                RemoveFragment(old.Fragment);
            fragments.Add((fragment, container));
            fragment.Activity = this;
            fragment.OnCreate(null);
            fragment.View = fragment.OnCreateView(LayoutInflater.From(this), container, null);
            if (fragment.View != null)
            {
                (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View);
                container.AddView(fragment.View);
            }
            if (IsResumed)
                fragment.OnResume();
        }

        /// <summary>Takes the fragment out: OnPause if resumed, its view removed, OnDestroy.</summary>
        public void RemoveFragment(Fragment fragment)
        {
            var entry = fragments.FirstOrDefault(f => f.Fragment == fragment);
            if (entry.Fragment == null)
                return;
            fragments.Remove(entry);
            if (IsResumed)
                fragment.OnPause();
            if (fragment.View != null)
                entry.Container.RemoveView(fragment.View);
            fragment.OnDestroy();
        }

        internal override void LifecycleChanged(State newState)
        {
            foreach (var fragment in Fragments)
            {
                switch (newState)
                {
                    case State.Resumed: fragment.OnResume(); break;
                    case State.Paused: fragment.OnPause(); break;
                    case State.Destroyed:
                        fragments.Clear();
                        fragment.OnDestroy();
                        break;
                }
            }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public View View { get; internal set; }

        public bool RetainInstance { get; set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static ColorStateList GetColorStateList(Context context, int id) => ColorStateList.ValueOf(context.Resources.GetColor(id));

        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) =>
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);

        /// <summary>The Up arrow (host: HostScreen.Up). No parent activity is declared, so nothing happens by default.</summary>
        public virtual bool OnSupportNavigateUp() => false;
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            Toolbar = toolbar;
        }

        public Android.Support.V7.Widget.Toolbar Toolbar { get; }

        public bool DisplayHomeAsUpEnabled { get; private set; }

        public bool DisplayShowHomeEnabled { get; private set; }

        public int HomeAsUpIndicator { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;

        public void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHomeEnabled = showHome;

        public void SetHomeAsUpIndicator(int resId) => HomeAsUpIndicator = resId;
    }

    /// <summary>Same behaviour as Android.App.AlertDialog: handlers get this dialog as sender, then it is dismissed.</summary>
    public class AlertDialog : Android.App.AlertDialog
    {
        internal AlertDialog(Context context, AlertParams p) : base(context, p)
        {
        }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context)
            {
            }

            internal override Android.App.AlertDialog CreateDialog(Context context, AlertParams p) => new AlertDialog(context, p);
        }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>Placeholder: the app imports this namespace but uses nothing from it.</summary>
    public static class NamespacePlaceholder
    {
    }
}

namespace Android.Support.V4.Content.Res
{
    /// <summary>Placeholder: the app imports this namespace but uses nothing from it.</summary>
    public static class NamespacePlaceholder
    {
    }
}

namespace Android.Support.Design.Internal
{
    /// <summary>Placeholder: the app imports this namespace but uses nothing from it.</summary>
    public static class NamespacePlaceholder
    {
    }
}
