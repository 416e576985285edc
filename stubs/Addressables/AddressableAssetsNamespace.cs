// Stand-in for the AddressableAssets namespace of the studio's Addressables helpers. Two game files import it but
// use none of its types, so it holds only a placeholder that makes the namespace exist.
namespace AddressableAssets
{
    internal static class NamespacePlaceholder { }
}
