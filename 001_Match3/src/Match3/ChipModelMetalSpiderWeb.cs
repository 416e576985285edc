/*
 * A metal spider web layer that pins its chip: it can be neither swapped nor dropped. It uses the
 * multi-level base for hits. It tells the metal spider web manager each time it loses a level and
 * again when it is finally destroyed. It can gain a level only while at level 1.
 */
namespace Match3
{
    public class ChipModelMetalSpiderWeb : ChipModelMultiLevelBase
    {
        /// <summary>
        /// Note the parameter order is level then chip, the reverse of the base constructor.
        /// </summary>
        public ChipModelMetalSpiderWeb(int level, Chip rootChip) : base(rootChip, level)
        {
        }

        public override bool IsSwapable()
        {
            return false;
        }

        public override bool IsFallable()
        {
            return false;
        }

        public override bool IsNeighbourHittable()
        {
            return true;
        }
        
        public override TornadoAffectType GetTornadoAffectType()
        {
            return TornadoAffectType.HIT;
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
            return "Prefabs/Match3Elements/PREF_Chip_Model_MetalSpiderWeb";
        }

        public override bool CanIncrementLevel()
        {
            // Level 1 may grow to 2, and no higher level may grow.
            return Level == 1;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            base.OnDestroy(reason);
            M3Core.Instance.OnGridStableManagers.MetalSpiderWebManager.OnMetalSpiderWebDestroyed();
        }

        protected override void OnDecrementLevel()
        {
            // Runs from DecrementLevel, so every level lost counts as a destruction for the
            // manager, not just the final removal.
            M3Core.Instance.OnGridStableManagers.MetalSpiderWebManager.OnMetalSpiderWebDestroyed();
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasMetalSpiderWeb = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasMetalSpiderWeb = false;
        }
    }
}
