/*
 * Base for every layer that can sit in a Chip's model stack. It holds the owning chip and a set of
 * capability queries whose defaults mostly answer no: false, NONE or null. Subclasses override
 * only what they allow, and Chip combines these answers, often from the top model only, with its
 * own state counters. CheckHit classifies a hit, and OnDestroy and OnHit react to it.
 * OnAddedIntoChip and OnRemovedFromChip are where a model records its presence in the chip's
 * Properties.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Match3
{
    public abstract class ChipModelBase : VisualHolder
    {
        public readonly Chip rootChip;

        protected ChipModelBase(Chip rootChip)
        {
            this.rootChip = rootChip;
        }

        public abstract string GetPrefabName();

        /// <summary>
        /// The default None means a model that does not override CheckHit reports no result for any
        /// hit reason.
        /// </summary>
        public virtual HitResultType CheckHit(HitReasonBase hitReason) { return HitResultType.None; }
        public abstract void OnDestroy(HitReasonBase hitReason);
        public abstract void OnHit(HitReasonBase hitReason);

        public virtual bool IsSwapable() { return false; }
        public virtual bool IsFallable() { return false; }
        public virtual bool IsMatchable() { return false; }
        public virtual bool IsNeighbourHittable() { return false; }
        public virtual void OnAddedIntoChip() { }
        public virtual void OnRemovedFromChip() { }
        public virtual void OnChangedPosition() { }
        public virtual void OnVisualCreated() { }
        public virtual bool IsValidForBeingReaplacedBySpiderWeb() { return false; }
        public virtual bool IsValidForAddingBonusByBonusBox() { return false; }
        public virtual bool IsValidForGrowWaxUnderMe() { return false; }
        public virtual bool IsValidForGrowWaxOnMe() { return false; }
        /// <summary>
        /// Not virtual: subclasses control tornado behaviour only through GetTornadoAffectType, and
        /// any value other than NONE makes the model a valid tornado target.
        /// </summary>
        public bool IsValidForMoveTornadoOnMe() { return GetTornadoAffectType() != TornadoAffectType.NONE; }
        public virtual TornadoAffectType GetTornadoAffectType() { return TornadoAffectType.NONE; }
        public virtual bool IsUndestroyable() { return false; }
        public virtual bool IsValidForLevelTask_RemovePiece() { return false; }
        public virtual bool IsValidForLevelTask_RemoveColorPiece(ChipColor color) { return false; }
        public virtual bool IsValidForTrickColor() { return false; }
        public virtual bool IsValidForTrickHammer() { return false; }
        public virtual bool IsValidForTrickBomb() { return false; }
        public virtual bool IsValidForTrickPurge() { return false; }
        public virtual bool DoHitTunerTileOnDestroy() { return false; }
        public virtual bool DoSpredJamOnDestroy() { return false; }
        public virtual bool DoSpredJamOnMatch() { return false; }
        public virtual bool DoStopBonusJamSpread() { return false; }
        public virtual bool DoStopBonusLinkedJamSpread() { return false; }
        public virtual bool IsValidForChargingMechanism() { return false; }
        public virtual bool IsValidForActivateChargingMechanism() { return false; }
        public virtual bool IsNeedToProtectFromMultiHit() { return false; }
        /// <summary>
        /// The only capability here that defaults to true.
        /// </summary>
        public virtual bool IsValidForAnimateBonusCreate() { return true; }
        public virtual bool CanBeHittedByNeigbourDestroyNotInMatch() { return false; }
        public virtual bool DoSpredJamOnHit() { return false; }
        public virtual bool DoHitTunerTileOnHit() { return false; }

        public virtual bool IsBlocker() { return false; }

        public virtual bool IsStaticBlocker() { return false; }

        public virtual ChipColor GetColor() { return ChipColor.NONE; }


        public virtual BonusType GetBonusType()
        {
            return BonusType.NONE;
        }

        /// <summary>
        /// Reads index Count - 2 whatever this model's own position is, so it means "under me" only
        /// when this model is the top. Returns null for a single-model stack.
        /// </summary>
        protected ChipModelBase GetModelUnderMe()
        {
            if(rootChip.Models.Count == 1)
                return null;
            return rootChip.Models[rootChip.Models.Count - 2];
        }

        public virtual void OnMoveStart()
        {
        }

        public virtual void OnMoveEnd()
        {

        }

        /// <summary>
        /// Throws unless overridden, so callers must use it only on models that provide a UI
        /// element name.
        /// </summary>
        public virtual string GetUiElementName_FlyToTask_RemovePiece()
        {
            throw new System.Exception("ChipModel: " + GetType() + " can't fly to level task panel for task: RemovePiece");
        }

        /// <summary>
        /// A null sound name is the default for both hits and destruction.
        /// </summary>
        public virtual string GetHitSound()
        {
            return null;
        }

        public virtual string GetDestroySound()
        {
            return null;
        }
    }
}
