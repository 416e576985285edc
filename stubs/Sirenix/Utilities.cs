// Stand-in for Odin's Sirenix.Utilities namespace. Two game files import it but call none of its members (their
// helpers come from the game's own extension classes), so it holds only a placeholder that makes the namespace exist.
namespace Sirenix.Utilities
{
    internal static class NamespacePlaceholder { }
}
