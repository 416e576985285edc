/*
 * A tornado chip that blocks and is destroyed by any hit. On destruction it queues two processes
 * at the chip's position: first the removal of its own model with the chip-removal effect, then
 * the tornado's own destroy process. HasTornado is set while it is attached.
 */
using UnityEngine;

namespace Match3
{
    public class ChipModelTornado : ChipModelBase
    {
        public ChipModelTornado(Chip rootChip) : base(rootChip)
        {
        }
        
        public override bool IsBlocker()
        {
            return true;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Tornado";
        }

        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }

        public override void OnDestroy(HitReasonBase hitReason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_RemoveChip"));
            // Queued after the model removal, using the chip's position at the time of
            // destruction.
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyTornado_LogicProcess(rootChip.Pos));
        }
        
        public override void OnHit(HitReasonBase hitReason)
        {
            throw new System.Exception($"{GetType()} can't be OnHit -> always on destroy");
        }

        
        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasTornado = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasTornado = false;
        }
    }
}
