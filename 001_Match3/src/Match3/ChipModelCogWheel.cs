/*
 * A cog wheel chip that swaps and falls like a normal piece but is destroyed by any hit, removing
 * itself with the chip-removal FX. It can be hit by neighbours, is hit by tornadoes, is valid for
 * bomb and hammer tricks, and allows wax to grow under it. While attached, the chip's HasCogWheel
 * flag is set.
 */
using System;

namespace Match3
{
    public class ChipModelCogWheel : ChipModelBase
    {
        public ChipModelCogWheel(Chip rootChip) : base(rootChip)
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

        public override bool IsNeighbourHittable()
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
            return "Prefabs/Match3Elements/PREF_Chip_Model_CogWheel";
        }

        /// <summary>
        /// Every hit destroys it, so the hit pipeline should route it to OnDestroy rather than
        /// OnHit.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_RemoveChip"));
        }

        /// <summary>
        /// Because CheckHit never returns Hitted, reaching this method means a caller skipped
        /// CheckHit's verdict, and the exception makes that visible.
        /// </summary>
        public override void OnHit(HitReasonBase reason)
        {
            throw new Exception($"{GetType()}" + "can not be OnHit -> always on destroy");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasCogWheel = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasCogWheel = false;
        }
    }
}
