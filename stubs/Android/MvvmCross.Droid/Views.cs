// Stand-in for the Android half of MvvmCross 5: the setup sequence, the splash screen that runs it and starts
// the app, activities and fragments that build their view model from the request in their intent, the
// presenter that opens the view of a view model and closes it, the main-thread dispatcher and the top activity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;
using Newtonsoft.Json;

namespace MvvmCross.Platform.Droid.Platform
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => ActivityStack.Current;
    }
}

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    /// <summary>Opens the activity registered for the request's view model, carrying the request in its intent;
    /// closes the activity that shows a view model.</summary>
    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        public const string RequestExtra = "MvxLaunchData";

        /// <summary>
        /// The view assemblies are ignored in this stub, unlike MvvmCross, whose presenter keeps
        /// them to look up views.
        /// </summary>
        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
        }

        public virtual void Show(MvxViewModelRequest request)
        {
            var viewType = Mvx.Resolve<IMvxViewsContainer>().GetViewType(request.ViewModelType);
            var intent = new Intent(Application.Context, viewType);
            // Only the view model type and parameter values go into the intent, as JSON, and
            // ReadRequest rebuilds the request without presentation values; MvvmCross serializes
            // the whole request through its navigation serializer.
            intent.PutExtra(RequestExtra, JsonConvert.SerializeObject(new SerializedRequest
            {
                ViewModelType = request.ViewModelType.AssemblyQualifiedName,
                ParameterValues = new Dictionary<string, string>(request.ParameterValues)
            }));
            Application.Context.StartActivity(intent);
        }

        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
            // Only close hints act here, finishing the newest activity in the stack whose view
            // model matches, even when it is not on top; MvvmCross closes only when the top
            // activity shows that view model, and passes other hints to registered handlers.
            if (hint is MvxClosePresentationHint close)
                ActivityStack.Activities.OfType<IMvxAndroidView>().LastOrDefault(a => a.ViewModel == close.ViewModelToClose)?.Finish();
        }

        internal class SerializedRequest
        {
            public string ViewModelType { get; set; }
            public Dictionary<string, string> ParameterValues { get; set; }
        }

        internal static MvxViewModelRequest ReadRequest(Intent intent)
        {
            var text = intent?.GetStringExtra(RequestExtra);
            if (text == null)
                return null;
            var request = JsonConvert.DeserializeObject<SerializedRequest>(text);
            return new MvxViewModelRequest(Type.GetType(request.ViewModelType, true), new MvxBundle(request.ParameterValues), null);
        }
    }

    public interface IMvxAndroidView : IMvxAndroidBindingContextOwner
    {
        IMvxViewModel ViewModel { get; }
        void Finish();
    }

    /// <summary>Runs view navigation and main-thread work on the host's main looper.</summary>
    public class MvxAndroidViewDispatcher : IMvxViewDispatcher
    {
        readonly IMvxViewPresenter _presenter;

        public MvxAndroidViewDispatcher(IMvxViewPresenter presenter)
        {
            _presenter = presenter;
        }

        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            // The maskExceptions flag is ignored here, unlike MvvmCross, which catches and traces
            // exceptions from the action when the flag is true.
            Looper.RunOnMainThread(action);
            return true;
        }

        public bool ShowViewModel(MvxViewModelRequest request) => RequestMainThreadAction(() => _presenter.Show(request));

        public bool ChangePresentation(MvxPresentationHint hint) => RequestMainThreadAction(() => _presenter.ChangePresentation(hint));
    }

    /// <summary>Runs the app's Setup (the class named Setup beside the splash screen) once, then starts the app.</summary>
    public class MvxSplashScreenActivity : Activity
    {
        readonly int _resourceId;

        protected MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(_resourceId);
            // Setup runs on every OnCreate of the splash, using the first concrete MvxAndroidSetup
            // subclass in the activity's assembly, whereas MvvmCross initializes once per process
            // through its setup singleton.
            var setupType = GetType().Assembly.GetTypes().First(t => typeof(MvvmCross.Droid.Platform.MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract);
            var setup = (MvvmCross.Droid.Platform.MvxAndroidSetup)Activator.CreateInstance(setupType, ApplicationContext);
            setup.Initialize();
            Mvx.Resolve<IMvxAppStart>().Start();
        }
    }
}

namespace MvvmCross.Droid.Platform
{
    /// <summary>The setup sequence: platform services, first chance, plugins, the app, view lookup, bindings,
    /// last chance.</summary>
    public abstract class MvxAndroidSetup
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        protected Context ApplicationContext { get; }

        public void Initialize()
        {
            Mvx.Reset();
            Mvx.RegisterSingleton<IMvxTrace>(CreateDebugTrace());
            var dispatcher = new MvxAndroidViewDispatcher(CreateViewPresenter());
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            Mvx.RegisterSingleton<IMvxViewModelTypeFinder>(new MvxViewModelTypeFinder());
            Mvx.RegisterSingleton<IMvxViewsContainer>(new MvxViewsContainer());
            InitializeFirstChance();
            foreach (var action in GetBootstrapOwningAssemblies().SelectMany(a => a.GetTypes())
                         .Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters))
                ((IMvxBootstrapAction)Activator.CreateInstance(action)).Run();
            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
            InitializeViewLookup();
            CreateBindingBuilder().DoRegistration();
            InitializeLastChance();
        }

        protected abstract IMvxApplication CreateApp();

        protected abstract MvxBindingBuilder CreateBindingBuilder();

        protected abstract IMvxAndroidViewPresenter CreateViewPresenter();

        protected abstract IMvxTrace CreateDebugTrace();

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        /// <summary>The app's assembly and the Android libraries beside it that hold plugin bootstraps.</summary>
        protected virtual IEnumerable<Assembly> GetBootstrapOwningAssemblies()
            => AppDomain.CurrentDomain.GetAssemblies().Where(a => a == GetType().Assembly || a.GetName().Name == "Calnetro.Droid");

        protected abstract void InitializeViewLookup();
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    using Android.Support.V7.App;

    /// <summary>Builds its view model from the request in its intent before the subclass's OnCreate body runs;
    /// SetContentView binding-inflates the layout.</summary>
    public class MvxAppCompatActivity : AppCompatActivity, IMvxAndroidView, IMvxLayoutInflaterHolder
    {
        protected MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public new LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public IMvxViewModel ViewModel
        {
            get => (IMvxViewModel)BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (ViewModel == null)
            {
                var request = MvxAndroidViewPresenter.ReadRequest(Intent);
                if (request != null)
                    ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request);
            }
        }

        public override void SetContentView(int layoutResId)
            => SetContentView(((IMvxAndroidBindingContext)BindingContext).BindingInflate(layoutResId, null, false));
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    using Android.Support.V4.App;

    public class MvxFragment : Fragment, IMvxAndroidBindingContextOwner, IMvxLayoutInflaterHolder
    {
        IMvxBindingContext _bindingContext;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext ?? (_bindingContext = new MvxAndroidBindingContext(Activity, this));
            set => _bindingContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => (IMvxViewModel)BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
