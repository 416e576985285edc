/*
 * Black chip layer that can swap and fall, can take wax on top, and is a valid target for the
 * hammer, purge and bomb tricks. It is not matchable, because it keeps the base default. While
 * present it sets Properties.IsBlack, and it removes itself with the standard remove-chip effect
 * prefab.
 */
namespace Match3
{
    public class ChipModelBlack : ChipModelBase
    {
        public ChipModelBlack(Chip rootChip) : base(rootChip)
        {
        }

        public override bool IsSwapable()
        {
            return true;
        }

        public override bool IsFallable()
        {
            return true;
        }

        public override bool IsValidForGrowWaxOnMe()
        {
            return true;
        }

        public override bool IsValidForTrickHammer()
        {
            return true;
        }

        public override bool IsValidForTrickPurge()
        {
            return true;
        }

        public override bool IsValidForTrickBomb()
        {
            return true;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Black";
        }

        /// <summary>
        /// Every hit reason destroys it, which is why OnHit throws.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_RemoveChip"));
        }

        public override void OnHit(HitReasonBase hitReason)
        {
            throw new System.Exception(GetType() + " can't be OnHit -> always on destroy");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsBlack = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsBlack = false;
        }
    }
}
