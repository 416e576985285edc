/*
 * The ordinary colored chip. It swaps, falls and matches, and is eligible for most board effects,
 * boosters and level tasks. Its color is used by numeric enum value to build its board prefab
 * path, its removal FX path and its collected-UI path. The same value is written into the chip's
 * MatchingValue while the model is attached, and MatchingValue is reset to -1 on removal. Any hit
 * destroys it, so OnHit throws.
 */
using System;

namespace Match3
{
    public class ChipModelColor : ChipModelBase
    {
        public readonly ChipColor Color;
        
        public  ChipModelColor(Chip rootChip, ChipColor color):base(rootChip)
        {
            Color = color;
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
        
        public override bool IsValidForBeingReaplacedBySpiderWeb()
        {
            return true;
        }

        public override bool IsValidForAddingBonusByBonusBox()
        {
            return true;
        }

        public override bool IsValidForGrowWaxOnMe()
        {
            return true;
        }

        public override bool IsValidForGrowWaxUnderMe()
        {
            return true;
        }

        public override TornadoAffectType GetTornadoAffectType()
        {
            return TornadoAffectType.HIT;
        }
        
        public override bool DoHitTunerTileOnDestroy()
        {
            return true;
        }

        public override bool DoSpredJamOnDestroy()
        {
            return true;
        }
        
        public override bool DoSpredJamOnMatch()
        {
            return true;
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
           
        public override bool IsValidForChargingMechanism()
        {
            return true;
        }
        
        public override bool IsValidForActivateChargingMechanism()
        {
            return true;
        }
        
        public override bool IsValidForLevelTask_RemovePiece()
        {
            return true;
        }

        public override string GetUiElementName_FlyToTask_RemovePiece()
        {
            // The color's numeric value selects the prefab; for example, a color whose value is 3
            // gives ".../TaskFly/ChipCollected_3".
            return $"Prefabs/UI/Match3MainElements/TaskFly/ChipCollected_{(int)Color}";
        }

        /// <summary>
        /// Counts toward a color-piece task only when the task's color equals this chip's color.
        /// </summary>
        public override bool IsValidForLevelTask_RemoveColorPiece(ChipColor color)
        {
            return Color == color;
        }

        public override ChipColor GetColor()
        {
            return Color;
        }

        public override string GetPrefabName()
        {
            return GetPrefabNameByColor(Color);
        }

        /// <summary>
        /// Static, so a color's board prefab path can be built without a model instance.
        /// </summary>
        public static string GetPrefabNameByColor(ChipColor color)
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Normal_" + (int)color;
        }

        /// <summary>
        /// Every hit reason destroys a color chip; the reason only affects the FX chosen in
        /// OnDestroy.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            var colorName = $"Prefabs/Match3Fx/PREF_FX_RemoveChip_{(int) Color}";
            // A chip removed through a match merge is destroyed without an FX prefab; every other
            // reason plays the FX of its color.
            if (reason is HitReasonMatchMerger)
            {
                colorName = null;
            }

            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, colorName));
        }

        public override void OnHit(HitReasonBase reason)
        {
            throw new Exception($"{GetType()}" + " can't be OnHit -> always on destroy");
        }

        public override void OnAddedIntoChip()
        {
            // While attached, the chip matches by this color value and is marked as a simple color
            // chip.
            rootChip.Properties.MatchingValue = (int) Color;
            rootChip.Properties.IsSimpleColorChip = true;
        }

        public override void OnRemovedFromChip()
        {
            // -1 marks the chip as having no matching value once the color model leaves it.
            rootChip.Properties.MatchingValue = -1;
            rootChip.Properties.IsSimpleColorChip = false;
        }
    }
}
