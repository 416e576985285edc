/*
 * Abstract teleport pair holding an immutable entry cell In and exit cell Out.
 */
namespace Match3 {
    public abstract class TunerTeleportBase {
        public readonly IPoint In;
        public readonly IPoint Out;

        protected TunerTeleportBase(IPoint inPoint, IPoint outPoint) {
            In = inPoint;
            Out = outPoint;
        }
    }
}
