/*
 * A multi-level glass layer capped at five levels. It relies on the multi-level base for per-hit
 * level loss and sets HasMultiLevelGlass on the chip while attached. On its final destruction it
 * also queues removal of the chip's top model, with no effect, when the chip holds an ingredient
 * bee. It acts as a blocker and answers yes to the color, bomb, hammer and purge tricks, tornado
 * hits and neighbour hits.
 */
using UnityEngine;

namespace Match3
{
    public class ChipModelMultiLevelGlass : ChipModelMultiLevelBase
    {
        private const int MAX_LEVELS = 5;

        public ChipModelMultiLevelGlass(Chip rootChip, int level) : base(rootChip, level)
        {
            // Only the upper bound is checked, so -1, which the base treats as unlimited, passes.
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasMultiLevelGlass = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasMultiLevelGlass = false;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            // The glass destroy process is queued before the top-model removal.
            base.OnDestroy(reason);

            if (rootChip.Properties.HasIngredientBee)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(rootChip.TopModel, null));
            }
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_MultiLevel_Glass";
        }

        public override bool IsBlocker()
        {
            return true;
        }

        public override TornadoAffectType GetTornadoAffectType()
        {
            return TornadoAffectType.HIT;
        }

        public override bool IsValidForTrickColor()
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

        public override bool IsValidForTrickPurge()
        {
            return true;
        }

        public override bool IsNeighbourHittable()
        {
            return true;
        }
    }
}
