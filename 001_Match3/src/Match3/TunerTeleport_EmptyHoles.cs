namespace Match3 {
    // телепорт через пустые дыры поля (уровень без блокирующих дыр)
    public class TunerTeleport_EmptyHoles : TunerTeleportCommon {
        public TunerTeleport_EmptyHoles(IPoint inPoint, IPoint outPoint) : base(inPoint, outPoint) {
        }
    }
}
