// Stand-in for the Unity UI Extensions package (UnityEngine.UI.Extensions, .TableView) and for Unity's
// UnityEngine.UIElements: the game's files only import these namespaces and use none of their types, so each
// holds an internal marker that makes the namespace exist.
namespace UnityEngine.UI.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.UI.Extensions.TableView
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.UIElements
{
    internal static class NamespaceMarker
    {
    }
}
