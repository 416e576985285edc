// Stand-in for Zenject: the game's files only import the namespace (no Zenject type is used), so it holds
// nothing public; this internal marker makes the namespace exist.
namespace Zenject
{
    internal static class NamespaceMarker
    {
    }
}
