// The game imports this namespace Weldavo.Core.Extensions.UnityExtentions
// file); the marker makes the namespace Weldavo.Core.Extensions.UnityExtentions
namespace Weldavo.Core.Extensions.UnityExtentions
{
    internal static class NamespaceMarker
    {
    }
}
