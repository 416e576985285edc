/*
 * A multi-cell donut box with up to nine levels. The model with no root model set is the root: it
 * alone shows the box prefab and handles hits. The other models point to the root through
 * SetRootModel, have no visual, and forward CheckHit, OnHit and OnDestroy to it, so the whole
 * block shares one level count. The root queues a level decrement on each hit, reports the hit to
 * level-task progress and plays its linker's hit animation. On destroy it reports again, runs the
 * base destruction and queues removal of the top models of its three neighbouring cells.
 * GetCurDonutPos gives the world position of the donut tied to the current level.
 */
using UnityEngine;

namespace Match3
{
    public class ChipModelDonutBox : ChipModelMultiLevelBase
    {
        /// <summary>
        /// Also passed to the base as the starting level, so every donut box starts at nine.
        /// </summary>
        public const int MAX_LEVELS = 9;

        private readonly int type;
        private ChipModelDonutBox rootModel;
        
        public int lastHitFrames;
        /// <summary>
        /// Only the root builds a visual; child models skip it.
        /// </summary>
        protected override bool dontHaveVisual => !IsRootBox;

        public ChipModelDonutBox(Chip rootChip , int donutBoxType) :base(rootChip, MAX_LEVELS)
        {
            type = donutBoxType;
        }
        
        public void SetRootModel(ChipModelDonutBox root)
        {
            rootModel = root;
        }

        /// <summary>
        /// A model is the root exactly when SetRootModel was never called on it, so child models
        /// must be linked before any hit reaches them.
        /// </summary>
        public bool IsRootBox => rootModel == null;

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.DonutBoxType = type;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.DonutBoxType = 0;
        }

        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            if (!IsRootBox)
            {
                return rootModel.CheckHit(hitReason);
            }
            
            return base.CheckHit(hitReason);
        }

        public override void OnHit(HitReasonBase reason)
        {
            if (!IsRootBox)
            {
                rootModel.OnHit(reason);
            }
            else
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new DecrementModelLevel_LogicProcess(this));
                // Level-task progress is told about every hit, not only the one that destroys the
                // box.
                M3Core.Instance.LevelTasksProgress.OnDonutBoxHitted(this);

                // The root's linker is used here as a DonutBoxObjectLinker.
                var linker = _linker as DonutBoxObjectLinker;
                linker.OnHit();
            }
        }

        public DonutBoxObjectLinker GetLinker()
        {
            return _linker == null ? null : _linker as DonutBoxObjectLinker;
        }

        /// <summary>
        /// Without a linker, the chip's own position is used. Otherwise the donut matching the
        /// current Level is looked up. If no donut is found for that level, the position falls back
        /// to this chip for the root, or to the root model's object for a child.
        /// </summary>
        public Vector2 GetCurDonutPos()
        {
            if (_linker == null)
            {
                return rootChip.GameObject.transform.position;
            }

            var count = Level;

            var linker = _linker as DonutBoxObjectLinker;
            var donutObject = linker.GetDonut(count);
            if (donutObject == null)
            {
                return IsRootBox ? rootChip.GameObject.transform.position : rootModel.GameObject.transform.position;
            }
            
            return donutObject.transform.position;
        }

        public override void OnDestroy(HitReasonBase reason)
        {   
            if (!IsRootBox)
            {
                rootModel.OnDestroy(reason);
            }
            else
            {
                // The destroying hit is reported to the level tasks just as an ordinary hit is,
                // before the base destruction runs.
                M3Core.Instance.LevelTasksProgress.OnDonutBoxHitted(this);

                base.OnDestroy(reason);
                DestroyChilds();
            }
        }

        /// <summary>
        /// Removes the top models of the cells at (X+1,Y), (X,Y+1) and (X+1,Y+1), that is, the rest
        /// of a 2x2 block headed by the root at its lowest X and Y. No FX is used.
        /// </summary>
        private void DestroyChilds()
        {
            var cell = M3Core.Instance.Grid.GetCell(rootChip.Pos.X + 1, rootChip.Pos.Y);
            var model = cell.Chip.TopModel;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(model, null));

            var cell1 = M3Core.Instance.Grid.GetCell(rootChip.Pos.X, rootChip.Pos.Y + 1);
            var model1 = cell1.Chip.TopModel;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(model1, null));

            var cell2 = M3Core.Instance.Grid.GetCell(rootChip.Pos.X + 1, rootChip.Pos.Y + 1);
            var model2 = cell2.Chip.TopModel;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(model2, null));
        }

        public override string GetPrefabName()
        {
            if (IsRootBox)
            {
                return "Prefabs/Match3Elements/PREF_Chip_Model_DonutBox";
            }
            else
            {
                return "Prefabs/Match3Elements/PREF_Empty";
            }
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

        public override bool DoStopBonusJamSpread()
        {
            return true;
        }

        public override bool DoStopBonusLinkedJamSpread()
        {
            return true;
        }

        public override string GetHitSound()
        {
            return AudioClipName.cracker.ToString();
        }

        /// <summary>
        /// Static, so UI code can get the fly-to-task prefab without a model instance.
        /// </summary>
        public static string GetUiElementName_FlyToTask_ReleaseDonut()
        {
            return "Prefabs/UI/Match3MainElements/TaskFly/DonutCollected";
        }
    }
}
