/*
 * A dough blocker of level 1 or 2. Building one with a higher level throws. While attached it sets
 * the chip's HasDough flag and is registered with the dough manager of the grid-stable managers,
 * and it is unregistered on removal. A hit runs the multi-level base handling and then notifies
 * that manager. It is hit by neighbours and by tricks, but not by a neighbour destroyed outside a
 * match. It stops bonus jam spread only above level 1. Its linker gets the grid position when the
 * visual is created, and UpdateVisual refreshes the linker whenever one exists.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class ChipModelDough : ChipModelMultiLevelBase
    {
        private const int MAX_LEVELS = 2;
        
        public ChipModelDough(Chip rootChip, int level) : base(rootChip, level)
        {
            // Only the upper bound is checked here; a level of 3 or more throws.
            if (level > MAX_LEVELS)
            {
                throw new Exception($"{GetType()}" + " max levels limit = "+ MAX_LEVELS);
            }
        }
        
        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasDough = true;
            M3Core.Instance.OnGridStableManagers.DoughManager.AddDough(this);
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasDough = false;
            M3Core.Instance.OnGridStableManagers.DoughManager.RemoveDough(this);
        }

        public override void OnHit(HitReasonBase hitReason)
        {
            // Runs the base handling first, then tells the manager about the hit.
            base.OnHit(hitReason);
            M3Core.Instance.OnGridStableManagers.DoughManager.OnDoughHit(this);
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            base.OnDestroy(reason);
           
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Dough";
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
            return false;
        }

        public override bool IsNeedToProtectFromMultiHit()
        {
            return false;
        }

        public override bool DoStopBonusJamSpread()
        {
            // Level 2 blocks bonus jam spread, while Level 1 lets it through.
            return Level >1;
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


        public override void OnVisualCreated()
        {
            base.OnVisualCreated();

            // With visuals turned off, the linker is left untouched.
            if (Utils.Constants.Instance.Match3WithVisual)
            {
                var linker = _linker as DoughObjectLinker;
                linker.SetPos(rootChip.Pos);
            }
            
        }


        /// <summary>
        /// Does nothing when there is no linker, for example before the visual exists.
        /// </summary>
        public void UpdateVisual()
        {
            if (_linker != null)
            {
                var linker = _linker as DoughObjectLinker;
                linker.UpdateVisual();
            }
        }

        /// <summary>
        /// Returns null when there is no linker or the linker is not a DoughObjectLinker.
        /// </summary>
        public DoughObjectLinker GetLinker()
        {
            var linker = _linker as DoughObjectLinker;
            return linker;        }
    }
}
