// Stand-in for UniRx's UniRx.UI namespace: the game's files only alias it (no type of it is used), so it holds
// nothing public; this internal marker makes the namespace exist.
namespace UniRx.UI
{
    internal static class NamespaceMarker
    {
    }
}
