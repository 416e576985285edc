/*
 * Hit policy for a bomb explosion at ExplodePoint, typed BombExplostion. It has the same overrides
 * as HitReasonBlastExplosion: it hits the target's neighbours and always their walls, and every
 * other check keeps its default.
 */
namespace Match3
{
    public class HitReasonBombExplosion : HitReasonBase
    {
        public readonly IPoint ExplodePoint;

        public HitReasonBombExplosion(IPoint explodePoint, Direction? direction, HitAddons addons) : base(
            HitReasonType.BombExplostion, direction)
        {
            ExplodePoint = explodePoint;
            Addons = addons;
        }

        public override bool CanHitNeighboursOfTarget()
        {
            return true;
        }

        public override bool CanHitNeighboursWallsOfTarget()
        {
            return true;
        }

        public override bool ShouldHitNeighboursWallsOfTargetAnyway()
        {
            return true;
        }
    }
}
