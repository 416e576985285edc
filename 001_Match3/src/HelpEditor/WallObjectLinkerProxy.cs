/*
 * Component proxy wrapper for WallObjectLinker, adding no members of its own.
 */
using Weldavo.Core.ComponentProxy;
using Match3;

namespace HelpEditor
{
    public class WallObjectLinkerProxy : ComponentProxy<WallObjectLinker>
    {
    }
}
