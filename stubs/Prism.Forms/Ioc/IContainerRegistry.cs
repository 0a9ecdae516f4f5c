// Stand-in for Prism.Core and Prism.DryIoc.Forms: registering the app's types in the container.
using System;
using DryIoc;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterInstance(Type type, object instance);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry Register<T>(this IContainerRegistry containerRegistry)
        {
            return containerRegistry.Register(typeof(T), typeof(T));
        }

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            return containerRegistry.Register(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry containerRegistry)
        {
            return containerRegistry.RegisterSingleton(typeof(T), typeof(T));
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            return containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry containerRegistry, T instance)
        {
            return containerRegistry.RegisterInstance(typeof(T), instance);
        }

        /// <summary>Makes the page reachable by navigation under the name, by default its type name.</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            // Only the name is recorded for navigation; the page type is not registered in the
            // container, whereas Prism also registers it there under that name.
            PageNavigationService.RegisterPage(name ?? typeof(TView).Name, typeof(TView));
            return containerRegistry;
        }

        /// <summary>As RegisterForNavigation&lt;TView&gt;, and TViewModel becomes the page's view model.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            return containerRegistry.RegisterForNavigation<TView>(name);
        }

        /// <summary>The DryIoc container behind the registry.</summary>
        public static IContainer GetContainer(this IContainerRegistry containerRegistry)
        {
            return ((ContainerRegistry)containerRegistry).Container;
        }
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider containerProvider)
        {
            return (T)containerProvider.Resolve(typeof(T));
        }
    }

    internal sealed class ContainerRegistry : IContainerRegistry, IContainerProvider
    {
        public ContainerRegistry(IContainer container)
        {
            Container = container;
        }

        public IContainer Container { get; }

        public IContainerRegistry Register(Type from, Type to)
        {
            Container.Register(from, to, Reuse.Transient);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Container.Register(from, to, Reuse.Singleton);
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Container.RegisterInstance(type, instance);
            return this;
        }

        public object Resolve(Type type)
        {
            return Container.Resolve(type);
        }
    }
}
