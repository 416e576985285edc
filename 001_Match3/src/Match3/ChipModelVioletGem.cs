/*
 * A violet gem that swaps, falls and matches like an ordinary chip and is removed by any hit. It
 * counts toward remove-piece level tasks, with its own fly-to-task UI prefab. It hits tuner tiles
 * and spreads jam when destroyed. It answers yes to bomb and hammer tricks and to tornado hits.
 * While attached it gives the chip a MatchingValue of 25, and removing it resets the value to -1.
 */
namespace Match3
{
    public class ChipModelVioletGem : ChipModelBase
    {
        public ChipModelVioletGem(Chip rootChip) : base(rootChip)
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

        public override bool IsMatchable()
        {
            return true;
        }

        public override TornadoAffectType GetTornadoAffectType()
        {
            return TornadoAffectType.HIT;
        }

        public override bool IsValidForLevelTask_RemovePiece()
        {
            return true;
        }

        public override string GetUiElementName_FlyToTask_RemovePiece()
        {
            return "Prefabs/UI/Match3MainElements/TaskFly/ChipCollected_Violet";
        }

        public override bool DoHitTunerTileOnDestroy()
        {
            return true;
        }

        public override bool DoSpredJamOnDestroy()
        {
            return true;
        }

        public override bool IsValidForTrickBomb()
        {
            return true;
        }

        public override bool IsValidForTrickHammer()
        {
            return true;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_VioletGem";
        }

        /// <summary>
        /// Always Destroyed, so OnHit should never be reached and throws if it is.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_RemoveChip"));
        }

        public override void OnHit(HitReasonBase reason)
        {
            throw new System.Exception($"{GetType()} can't be OnHit -> always on destroy");
        }

        public override void OnAddedIntoChip()
        {
            // 25 is the fixed matching value for this gem. OnRemovedFromChip undoes it with -1.
            this.rootChip.Properties.MatchingValue = 25;
        }

        public override void OnRemovedFromChip()
        {
            this.rootChip.Properties.MatchingValue = -1;
        }
    }
}
