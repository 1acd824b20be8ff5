// Stand-in for MvvmCross.Core.ViewModels and MvvmCross.Core.Views (MvvmCross 5): view models with
// property-changed notification and navigation requests, commands, the app and its start, the loader that
// builds a view model from a request (IoC construction, Init parameters matched by name, Start), and the
// view lookup.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel
    {
        void Start();
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>Each public property of the object becomes a value under its own name.</summary>
        public static MvxBundle FromObject(object values)
        {
            var data = new Dictionary<string, string>();
            if (values != null)
                foreach (var property in values.GetType().GetProperties())
                    data[property.Name] = property.GetValue(values)?.ToString();
            return new MvxBundle(data);
        }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle)
        {
            ViewModelType = viewModelType;
            // The presentation bundle is ignored and no PresentationValues are kept, whereas
            // MvvmCross stores them on the request for presenters.
            ParameterValues = parameterBundle?.Data ?? new Dictionary<string, string>();
        }

        public Type ViewModelType { get; }
        public IDictionary<string, string> ParameterValues { get; }    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request);
    }

    /// <summary>Constructs the view model through the IoC container, calls each public Init with the request's
    /// values matched by parameter name (a missing or unreadable value gives the parameter's default), then Start.</summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            foreach (var init in request.ViewModelType.GetMethods().Where(m => m.Name == "Init"))
                init.Invoke(viewModel, init.GetParameters().Select(p => Read(request.ParameterValues, p)).ToArray());
            viewModel.Start();
            return viewModel;
        }

        static object Read(IDictionary<string, string> values, ParameterInfo parameter)
        {
            var type = Nullable.GetUnderlyingType(parameter.ParameterType) ?? parameter.ParameterType;
            var fallback = parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            if (!values.TryGetValue(parameter.Name, out var text) || text == null)
                return fallback;
            try
            {
                if (type == typeof(string)) return text;
                if (type.IsEnum) return Enum.Parse(type, text);
                if (type == typeof(Guid)) return Guid.Parse(text);
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }

    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        /// <summary>Raised on the main thread, as views expect.</summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            Action raise = () => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (Mvx.CanResolve<IMvxMainThreadDispatcher>())
                Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(raise);
            else
                raise();
        }
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void Start()
        {
        }

        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
            => Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(
                new MvxViewModelRequest(typeof(TViewModel), MvxBundle.FromObject(parameterValuesObject), null));

        protected bool Close(IMvxViewModel viewModel)
            => Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(viewModel));
    }

    public class MvxCommand : ICommand
    {
        readonly Action _execute;

        public MvxCommand(Action execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// CanExecute is always true and CanExecuteChanged never fires, because these commands take
        /// no canExecute delegate. MvvmCross's MvxCommand accepts one and raises the event when
        /// asked.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => _execute();
    }

    public class MvxCommand<T> : ICommand
    {
        readonly Action<T> _execute;

        public MvxCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => _execute(parameter == null ? default(T) : (T)parameter);
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
            => Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel), null, null));
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// The app start shows the view model through the view dispatcher and ignores the hint.
        /// MvvmCross registers an app start that navigates through IMvxNavigationService.
        /// </summary>
        protected void RegisterNavigationServiceAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }

    public abstract class MvxPresentationHint
    {
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; }
    }

    public interface IMvxTypeToTypeLookupBuilder
    {
        IDictionary<Type, Type> Build(IEnumerable<Assembly> sourceAssemblies);
    }

    public interface IMvxViewModelTypeFinder
    {
        Type FindTypeOrNull(Type candidateType);
    }

    /// <summary>A view is a concrete class whose ViewModel property is typed with a concrete view model.</summary>
    public class MvxViewModelTypeFinder : IMvxViewModelTypeFinder
    {
        public Type FindTypeOrNull(Type candidateType)
        {
            if (!candidateType.IsClass || candidateType.IsAbstract || candidateType.ContainsGenericParameters)
                return null;
            var type = candidateType.GetProperties().Where(p => p.Name == "ViewModel")
                .Select(p => p.PropertyType).FirstOrDefault(t => typeof(IMvxViewModel).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            return type;
        }
    }
}

namespace MvvmCross.Core.Views
{
    using MvvmCross.Core.ViewModels;

    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool ChangePresentation(MvxPresentationHint hint);
    }

    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
        void ChangePresentation(MvxPresentationHint hint);
    }

    public interface IMvxViewsContainer
    {
        void AddAll(IDictionary<Type, Type> viewModelViewLookup);
        Type GetViewType(Type viewModelType);
    }

    public class MvxViewsContainer : IMvxViewsContainer
    {
        readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public void AddAll(IDictionary<Type, Type> viewModelViewLookup)
        {
            foreach (var pair in viewModelViewLookup)
                _views[pair.Key] = pair.Value;
        }

        public Type GetViewType(Type viewModelType)
            => _views.TryGetValue(viewModelType, out var view) ? view
                : throw new KeyNotFoundException("No view is registered for " + viewModelType.Name);
    }
}
