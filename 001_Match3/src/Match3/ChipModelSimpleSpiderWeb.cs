/*
 * A single-hit spider web that stops its chip from being swapped or falling. CheckHit always
 * reports Destroyed, so the hit path goes straight to OnDestroy, and OnHit throws if reached.
 * Destruction queues the removal with the spider web effect and notifies the simple spider web
 * manager. HasSimpleSpiderWeb is set while the web is attached.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class ChipModelSimpleSpiderWeb : ChipModelBase
    {
        public ChipModelSimpleSpiderWeb(Chip rootChip) : base(rootChip)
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
            return "Prefabs/Match3Elements/PREF_Chip_Model_SpiderWeb";
        }
        
        /// <summary>
        /// Ignores the hit reason, because any qualifying hit removes the web outright.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }
        
        public override void OnHit(HitReasonBase reason)
        {
            throw new System.Exception($"{GetType()} can't be OnHit -> always on destroy");
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_RemoveSpiderWeb"));
            // Called once per web, after its removal process has been queued.
            M3Core.Instance.OnGridStableManagers.SimpleSpiderWebManager.OnSpiderWebDestroyed();
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasSimpleSpiderWeb = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasSimpleSpiderWeb = false;
        }
    }
}
