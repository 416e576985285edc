/*
 * A honey layer on a chip that takes up to six levels and loses one level per hit through the
 * multi-level base. It sets HasHoney on the chip while attached. When the last level is destroyed,
 * the honey also removes whatever model is on top if the chip holds an ingredient bee, plays the
 * bee sound and highlights the cell. It answers yes to most trick, neighbour and tornado
 * questions, and stops jam spread only above level 1.
 */
using UnityEngine;

namespace Match3
{
    public class ChipModelHoney : ChipModelMultiLevelBase
    {
        private const int MAX_LEVELS = 6;

        public ChipModelHoney(Chip rootChip, int level) : base(rootChip, level)
        {
            // Only the upper bound is checked, so -1, which the base treats as unlimited, is
            // accepted.
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasHoney = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasHoney = false;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            // The base call queues this layer's own destroy process first. The top-model removal
            // below is queued after it.
            base.OnDestroy(reason);
            if (rootChip.Properties.HasIngredientBee)
            {
                // The null argument asks for the top model to be removed with no destroy effect.
                M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(rootChip.TopModel, null));
                M3Core.Instance.GameSounds.PlaySound(AudioClipName.bee);
                var cell = M3Core.Instance.Grid.GetCell(rootChip.Pos.X, rootChip.Pos.Y);
                M3Core.Instance.ProcessManager.StartLogicProcess(new HighlightCell_LogicProcess(cell, true));
            }
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Honey";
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

        public override bool CanBeHittedByNeigbourDestroyNotInMatch()
        {
            return true;
        }

        public override bool DoStopBonusJamSpread()
        {
            // At level 2 or higher the honey stops bonus jam spread. At level 1 it lets the jam
            // through.
            return Level > 1;
        }

        public override bool DoStopBonusLinkedJamSpread()
        {
            return true;
        }

        public override string GetHitSound()
        {
            return AudioClipName.honey.ToString();
        }

        public override string GetDestroySound()
        {
            return AudioClipName.honey.ToString();
        }
    }
}
