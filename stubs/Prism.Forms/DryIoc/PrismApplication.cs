// Stand-in for Prism.DryIoc.Forms: the application base that sets up the container and navigation.
using DryIoc;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.DryIoc
{
    /// <summary>
    /// The constructor makes the container with CreateContainerRules() and registers the
    /// navigation service; then the platform initializer's RegisterTypes, RegisterTypes and
    /// OnInitialized run, in that order.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        private readonly ContainerRegistry _containerRegistry;

        protected PrismApplication(IPlatformInitializer platformInitializer)
        {
            var container = new Container(CreateContainerRules());
            _containerRegistry = new ContainerRegistry(container);
            ViewModelLocator.Resolve = container.Resolve;
            NavigationService = new PageNavigationService(this, container);
            container.RegisterInstance(typeof(INavigationService), NavigationService);
            platformInitializer?.RegisterTypes(_containerRegistry);
            RegisterTypes(_containerRegistry);
            OnInitialized();
        }

        public IContainerProvider Container => _containerRegistry;

        protected INavigationService NavigationService { get; set; }

        protected virtual Rules CreateContainerRules()
        {
            return Rules.Default;
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
