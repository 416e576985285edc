// The game imports this namespace of the framework but uses nothing from it (checked against every importing
// file); the marker makes the namespace exist.
namespace Weldavo.Core.Extensions.UnityExtentions
{
    internal static class NamespaceMarker
    {
    }
}
