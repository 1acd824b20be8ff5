// Stand-in for MvvmCross.Platform (MvvmCross 5): the static IoC container with constructor injection and
// lazy singletons, the main-thread dispatcher contract, tracing, weak property-changed subscriptions and
// value converters.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        static readonly object Sync = new object();
        static readonly Dictionary<Type, Func<object>> Factories = new Dictionary<Type, Func<object>>();

        /// <summary>Forgets every registration (a new process in the host and the tests).</summary>
        public static void Reset()
        {
            lock (Sync) Factories.Clear();
        }

        static Func<object> Lazy(Func<object> create)
        {
            var lazy = new Lazy<object>(create, true);
            return () => lazy.Value;
        }

        static void Register(Type type, Func<object> factory)
        {
            lock (Sync) Factories[type] = factory;
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => Register(typeof(TInterface), () => instance);

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => Register(typeof(TInterface), Lazy(() => constructor()));

        public static void RegisterSingleton(Type type, object instance) => Register(type, () => instance);

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Register(typeof(TInterface), Lazy(() => IocConstruct(typeof(TType))));

        public static void LazyConstructAndRegisterSingleton(Type type, Func<object> constructor)
            => Register(type, Lazy(constructor));

        public static bool CanResolve(Type type)
        {
            lock (Sync) return Factories.ContainsKey(type);
        }

        public static bool CanResolve<T>() => CanResolve(typeof(T));

        public static T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public static object Resolve(Type type)
        {
            Func<object> factory;
            lock (Sync) Factories.TryGetValue(type, out factory);
            // An unregistered type throws InvalidOperationException here, whereas MvvmCross throws
            // its own MvxIoCResolveException.
            if (factory == null)
                throw new InvalidOperationException("Failed to resolve type " + type.FullName);
            return factory();
        }

        public static T IocConstruct<T>() where T : class => (T)IocConstruct(typeof(T));

        /// <summary>Builds the type with its longest public constructor, resolving each parameter.</summary>
        public static object IocConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (constructor == null)
                throw new InvalidOperationException("No constructor of " + type.FullName + " can be resolved");
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        public static void Trace(string format, params object[] args)
            => System.Diagnostics.Debug.WriteLine(args.Length == 0 ? format : string.Format(format, args));
    }
}

namespace MvvmCross.Platform.Core
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }
}

namespace MvvmCross.Platform.Platform
{
    public interface IMvxTrace
    {
        void Trace(string message);
    }

    public class MvxDebugTrace : IMvxTrace
    {
        public void Trace(string message) => System.Diagnostics.Debug.WriteLine(message);
    }
}

namespace MvvmCross.Platform.Exceptions
{
    public static class MvxExceptionExtensionMethods
    {
        /// <summary>
        /// The wrapper is an InvalidOperationException here, whereas MvvmCross wraps the exception
        /// in its MvxException with the formatted message.
        /// </summary>
        public static Exception MvxWrap(this Exception exception, string message, params object[] args)
            => new InvalidOperationException(string.Format(message, args), exception);
    }
}

namespace MvvmCross.Platform.IoC
{
    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> ExceptionSafeGetTypes(this Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxBootstrapAction
    {
        void Run();
    }

    /// <summary>Loads the plugin whose loader is TPlugin.</summary>
    public class MvxPluginBootstrapAction<TPlugin> : IMvxBootstrapAction where TPlugin : IMvxPluginLoader, new()
    {
        public virtual void Run() => new TPlugin().EnsureLoaded();
    }
}

namespace MvvmCross.Platform.WeakSubscription
{
    /// <summary>Forwards the source's PropertyChanged to the handler until disposed.</summary>
    public class MvxNotifyPropertyChangedEventSubscription : IDisposable
    {
        readonly INotifyPropertyChanged _source;
        readonly EventHandler<PropertyChangedEventArgs> _handler;

        public MvxNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
        {
            _source = source;
            _handler = handler;
            // The subscription is an ordinary strong event handler, so the source keeps the
            // handler and its target reachable until Dispose. MvvmCross's subscription holds them
            // weakly, so the subscriber can be collected.
            source.PropertyChanged += OnChanged;
        }

        void OnChanged(object sender, PropertyChangedEventArgs e) => _handler(sender, e);

        public void Dispose() => _source.PropertyChanged -= OnChanged;
    }

    public static class MvxWeakSubscriptionExtensionMethods
    {
        public static MvxNotifyPropertyChangedEventSubscription WeakSubscribe(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
            => new MvxNotifyPropertyChangedEventSubscription(source, handler);
    }
}

namespace MvvmCross.Platform.Converters
{
    /// <summary>
    /// This interface has Convert only; the MvvmCross interface also declares ConvertBack.
    /// </summary>
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert((TFrom)value, targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }
}
