// Stand-in for Unity's UnityEngine.Assertions namespace. Game files import it but make no assertion, so it holds
// only a placeholder that makes the namespace exist.
namespace UnityEngine.Assertions
{
    internal static class NamespacePlaceholder { }
}
