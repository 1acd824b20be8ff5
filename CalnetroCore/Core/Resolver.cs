using System;
using MvvmCross.Platform;

/// <summary>
/// The app's one dependency resolver. It sits in the global namespace because the files reach it as
/// Resolver.CurrentResolver while Calnetro.Core.Core.Resolver is a namespace.
/// </summary>
public static class Resolver
{
    public static Calnetro.Core.Core.IDependencyResolver CurrentResolver { get; set; }
}

namespace Calnetro.Core.Core
{
    public interface IDependencyResolver
    {
        T Resolve<T>() where T : class;
    }

    /// <summary>Resolves through the MvvmCross IoC container.</summary>
    public class MvvmCrossDependencyResolver : IDependencyResolver
    {
        public T Resolve<T>() where T : class => Mvx.Resolve<T>();
    }

    public interface ICalnetroEventHandler
    {
    }

    public static class CalnetroEventHandler
    {
        public static ICalnetroEventHandler CurrentHandler { get; set; }
    }

    public interface ISecurityPrincipalContex
    {
    }
}

namespace Calnetro.Core.Core.Resolver
{
    public static class CurrentResolver
    {
        public static T Resolve<T>() where T : class => global::Resolver.CurrentResolver.Resolve<T>();
    }
}
