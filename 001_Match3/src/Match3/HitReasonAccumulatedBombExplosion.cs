/*
 * Hit policy for an accumulated bomb's explosion, carrying a direction and addons. It never
 * charges an accumulated bomb and never hits a neighbour twice. With isTotalDestroy, neighbours
 * are not hit but their walls always are; without it, neighbours are hit and their walls may be.
 */
namespace Match3
{
    public class HitReasonAccumulatedBombExplosion : HitReasonBase
    {
        private readonly bool isTotalDestroy;

        public HitReasonAccumulatedBombExplosion(HitAddons addons, bool isTotalDestroy, Direction? direction) : base(HitReasonType.AccumulatedBombExplosion, direction)
        {
            Addons = addons;
            this.isTotalDestroy = isTotalDestroy;
        }

        public override bool CanChargeAccumulatedBomb()
        {
            return false;
        }

        public override bool CanHitNeighboursOfTarget()
        {
            return isTotalDestroy == false;
        }

        public override bool CanHitNeighboursWallsOfTarget()
        {
            return true;
        }

        public override bool ShouldHitNeighboursWallsOfTargetAnyway()
        {
            return isTotalDestroy;
        }

        public override bool CanHitNeighboursOfTargetMultipleTimes()
        {
            return false;
        }
    }
}
