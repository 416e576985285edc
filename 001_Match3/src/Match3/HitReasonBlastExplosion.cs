/*
 * Hit policy for a blast explosion at ExplodePoint. Besides the target it hits the target's
 * neighbours and always their walls; every other check keeps the HitReasonBase default.
 */
namespace Match3
{
    public class HitReasonBlastExplosion : HitReasonBase
    {
        public readonly IPoint ExplodePoint;


        public HitReasonBlastExplosion(IPoint explodePoint, Direction? direction, HitAddons addons) : base(
            HitReasonType.BlastExplosion, direction)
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
