// The game names this namespace in its usings, but uses nothing of it in the files that are here;
// this internal marker makes the namespace exist.
namespace Weldavo.Fx.Particles
{
    internal static class NamespaceMarker
    {
    }
}
