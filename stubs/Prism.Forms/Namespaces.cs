// Stand-in for Prism.Forms: namespaces the app imports without using a member of them. A namespace
// only exists in an assembly through a type in it.
namespace Prism.AppModel
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Prism.Services.Dialogs
{
    internal static class NamespaceAnchor
    {
    }
}
