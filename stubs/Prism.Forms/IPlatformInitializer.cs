// Stand-in for Prism.Forms: the platform head's registrations, made before the app's own.
using Prism.Ioc;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
