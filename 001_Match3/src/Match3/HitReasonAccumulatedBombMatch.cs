namespace Match3
{
    public class HitReasonAccumulatedBombMatch : HitReasonBase
    {

        private readonly bool isTotalDestroy;

        /// <summary>
        /// Unlike the explosion variant, neighbours may be hit more than once, and wall hits are
        /// forced whether or not isTotalDestroy is set. It never charges an accumulated bomb.
        /// </summary>
        public HitReasonAccumulatedBombMatch(HitAddons addons, bool isTotalDestroy) : base(HitReasonType.AccumulatedBombMatch)
        {
            Addons = addons;
            this.isTotalDestroy = isTotalDestroy;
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
            // ------------------------------
            // ВНИМАНИЕ! Пришлось сделать так, что при простанывании матч-3 рядом с накопителем, он загоняет внутрь удары по
            // всем сторонам, иначе при обработке матч-3 клеток и потом уже заряда он не успевает.
            return true;
        }

        public override bool CanChargeAccumulatedBomb()
        {
            return false;
        }

        public override bool CanHitNeighboursOfTargetMultipleTimes()
        {
            return true;
        }
    }
}
