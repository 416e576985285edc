/*
 * A wax layer that is matchable, blocks its chip and is removed by a single hit. On destruction it
 * tells the wax manager, switches the wax tuner at the chip's position to its destroyed visual
 * state, and queues its own removal with a wax effect. It can be hit by a neighbour only if the
 * model beneath it can.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class ChipModelWax : ChipModelBase
    {
        public ChipModelWax(Chip rootChip) : base(rootChip)
        {
        }
        
        public override bool IsMatchable()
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

        public override bool IsBlocker()
        {
            return true;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Wax";
        }

        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }
        
        public override void OnDestroy(HitReasonBase hitReason)
        {
            // The manager is notified before the tuner lookup and the removal process are queued.
            M3Core.Instance.OnGridStableManagers.WaxManager.OnWaxDestroyed();

            var tunerWax = M3Core.Instance.OnGridStableManagers.WaxManager.Get(rootChip.Pos);
            // The tuner is fetched by the chip's current position, and true is passed as the new
            // visual state.
            M3Core.Instance.ProcessManager.StartLogicProcess(new SetTunerWaxVisualState_LogicProcess(tunerWax, true));
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_Destroy_Wax_2"));
        }

        public override void OnHit(HitReasonBase hitReason)
        {
            throw new System.Exception($"{GetType()} can't be OnHit -> always on destroy");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasWax = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasWax = false;
        }
        
        /// <summary>
        /// Defers the answer to the model directly under the wax. With nothing underneath,
        /// neighbour hits do not reach it.
        /// </summary>
        public override bool IsNeighbourHittable()
        {
            var chipModelUnderMe = GetModelUnderMe();

            if (chipModelUnderMe == null)
            {
                return false;
            }

            return chipModelUnderMe.IsNeighbourHittable();
        }
    }
}
