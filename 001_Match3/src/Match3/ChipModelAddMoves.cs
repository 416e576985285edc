/*
 * Chip model that grants extra moves. Its Level picks both the board prefab and the fly-effect
 * prefab, so Level 2 yields names ending in _2. It swaps, falls, counts as a blocker for bonus
 * creation, and any hit destroys it outright, so OnHit is not expected to run. Destruction removes
 * the model and plays an effect at the chip's position; when that effect completes, the effect
 * object is handed to a follow-up moves fly process.
 */
using UnityEngine;

namespace Match3
{
    public class ChipModelAddMoves : ChipModelBase
    {
        public readonly int Level;

        public ChipModelAddMoves(int level, Chip rootChip) : base(rootChip)
        {
            Level = level;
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

        public override TornadoAffectType GetTornadoAffectType()
        {
            return Match3.TornadoAffectType.HIT;
        }

        public override bool IsValidForTrickHammer()
        {
            return true;
        }

        public override bool IsValidForTrickBomb()
        {
            return true;
        }

        public override bool IsBlocker()
        {
            return true;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_AddMoves_" + Level;
        }

        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }

        string DestroyPrefab { get { return "Prefabs/UI/Match3MainElements/AddMovesFly/PREF_FX_AddMovesFly_" + Level; } }

        /// <summary>
        /// The model removal starts without an effect prefab. The fly process starts only from the
        /// effect's completion callback, which reads rootChip.Pos at that later moment.
        /// </summary>
        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, null));

            string prefabName = DestroyPrefab;
            System.Action<ReusableFxGoal> onComplete = prefabObj =>
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new AddMoves_FlyAfterIdle_LogicProcess(rootChip.Pos, prefabObj, Level));
            };
            PlayReleasedGoalFxProcess_LogicProcess playFlyAnim = new PlayReleasedGoalFxProcess_LogicProcess(prefabName, rootChip.Pos, onComplete);
            M3Core.Instance.ProcessManager.StartLogicProcess(playFlyAnim);

        }

        public override void OnHit(HitReasonBase reason)
        {
            throw new System.Exception(GetType() + "can not be OnHit -> always on destroy");
        }

        /// <summary>
        /// The flag mirrors the model's presence in the stack and is cleared again on removal.
        /// </summary>
        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasAddMoves = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasAddMoves = false;
        }

        public override string GetDestroySound()
        {
            return AudioClipName.fly_progress_bar_match_item.ToString();
        }
    }
}
