/*
 * Colorless accumulated-bomb bonus that never joins ordinary matches and refuses the hammer trick.
 * Only an AccumulatedBombMatch hit destroys it; every other reason returns None. Its removal
 * starts the destroy process without an effect prefab.
 */
namespace Match3
{
    public class ChipModelBonusAccumulatedBomb : ChipModelBonusBase
    {
        public ChipModelBonusAccumulatedBomb(Chip rootChip) : base(rootChip, BonusType.ACCUMULATED_BOMB, ChipColor.NONE)
        {
        }

        public override bool IsMatchable()
        {
            return false;
        }

        public override bool IsValidForTrickHammer()
        {
            return false;
        }

        public override bool DoSpredJamOnHit()
        {
            return true;
        }

        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            if (hitReason.Type == HitReasonType.AccumulatedBombMatch)
                return HitResultType.Destroyed;
            return HitResultType.None;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, null));
        }
    }
}
