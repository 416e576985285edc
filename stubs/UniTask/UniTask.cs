// Stand-in for UniTask (Cysharp.Threading.Tasks): the game's files only import the namespace (no UniTask type is
// used), so it holds nothing public; this internal marker makes the namespace exist.
namespace Cysharp.Threading.Tasks
{
    internal static class NamespaceMarker
    {
    }
}
