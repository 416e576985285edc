using UnityEngine;
using Weldavo.Core.Extensions;

namespace Match3
{
    /// <summary>
    /// Goal counts donut box levels, not boxes: Amount is the summed Level of every donut box root
    /// chip on the grid.
    /// </summary>
    public class LevelTaskProgress_ReleaseDonutBox : LevelTaskProgress_RequireAmountBase
    {
        public LevelTaskProgress_ReleaseDonutBox(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData data)
            : base(gameData, data)
        {
            var amount = GetAmountValue();
            Initialize(amount);
            SetRequiredAmount(amount); // Need for SpoonHighlightChecker

            // The fly-to-task UI element is cached up front so the first hit does not have to load
            // it.
            M3Core.Instance.ResourceManager.AddToCache(ChipModelDonutBox.GetUiElementName_FlyToTask_ReleaseDonut());
        }

        #region Events
        /// <summary>
        /// Вызывается каждый раз как донатик "подкидывают"
        /// </summary>
        public override void OnDonutBoxHitted(ChipModelDonutBox model)
        {
            // The hit process starts even after the task is complete; only the fly effect below is
            // skipped.
            M3Core.Instance.ProcessManager.StartLogicProcess(new HitDonutBox_LogicProcess(model));

            if (IsComplete())
                return;
            
            
                // Flying
            string uiElementBefore = ChipModelDonutBox.GetUiElementName_FlyToTask_ReleaseDonut();
            System.Action<ReusableFxGoal> callback = new System.Action<ReusableFxGoal>((ReusableFxGoal prefabObj) => {
                M3Core.Instance.ProcessManager.StartLogicProcess(
                    new CollectLevelTask_FlyAfterIdle_LogicProcess(this, model.rootChip.Pos, prefabObj, -1, AudioClipName.item_to_target_0.ToString()));
            });
            PlayReleasedGoalFxProcess_LogicProcess logic = new PlayReleasedGoalFxProcess_LogicProcess(uiElementBefore, model.GetCurDonutPos(), callback);
                       
            // Ensure DonutBox is not "flying" and returns flight endtime to avoid premature release
            var curFrame = M3Core.Instance.FrameManager.FrameCount;
            //if endTime == 0 we should instantly move it to air
            float flightEndTime = Mathf.Max(FrameManager.FramesToTime(model.lastHitFrames) + 0.1f - FrameManager.FramesToTime(curFrame), 0f);  
            // Storing the end frame means each following hit ends its flight at least 0.1 s after
            // the previous one.
            model.lastHitFrames = curFrame + FrameManager.TimeToFrames(flightEndTime);
            
            // Let's add a temporary block (#10992) on the level where the donut is
            int blockedLevel = model.Level;
            model.GetLinker().AddBlockedLevel(blockedLevel);

            // Let's emulate flying of some donuts boxes, which appear at the end of everything, see PlayReleasedGoalFxProcess_LogicProcess
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(new CustomImmediate_LogicProcess(null, () => 
            {
                // We do checks before removing the temp block because the linker may no longer be present or the model (donut) may be released,
                // or the level may have changed, thus removing the block can be dangerous or create unnecessary load. 
                // Removing the block will be done with RemoveBlockedLevel(), which will delete the necessary level, which in turn should become free during this time.
                if (model != null && model.GetLinker() != null)
                {
                    model.GetLinker().RemoveBlockedLevel(blockedLevel);
                }
            }), flightEndTime);
            // Both delayed processes share flightEndTime, so the block lifts as the goal effect
            // starts.
            M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(logic, flightEndTime);

            M3Core.Instance.GameSounds.PlaySound(AudioClipName.item_to_target_fly);
            
        }
        #endregion

        #region Virtual
        protected override int GetAmountValue()
        {
            var chips = M3Core.Instance.Grid.GetChipsByFunc(chip => chip.Properties.DonutBoxType == Common.DONUT_ROOT).Select(chip => chip.TopModel as ChipModelDonutBox).ToList();
            // An empty grid gives 0.
            return chips.Sum(chip => chip.Level);
        }

        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.RELEASE_DONUTS;
        }

        public override string GetTaskTextDescription()
        {
            return "LevelTaskTextDescription_ReleaseDonuts".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
        }

        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_ReleaseDonutBox();
        }

        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return new SpoonHighlightChecker_ReleaseDonutBox(this);
        }

        public override int CalculateDestroyLeft()
        {
            return GetAmountValue();
        }
        #endregion
    }
}
