// Stand-in for the Xamarin Community Toolkit's Extensions and Helpers namespaces: the app's files
// import them without using any of their members, and C# needs an imported namespace to exist.
namespace Xamarin.CommunityToolkit.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    internal static class NamespaceAnchor
    {
    }
}
