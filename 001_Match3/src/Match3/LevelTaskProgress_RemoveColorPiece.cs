/*
 * Tracks a goal of removing pieces of one color, read from the task data after the target is
 * fixed. Each destroyed model that accepts the color plays a released-goal effect, and the
 * effect's callback flies it toward the task. The color picks the HUD icon, puts its enum name
 * into the description and is passed to the petard selector. CalculateDestroyLeft estimates the
 * fewest destructions still needed.
 */
using Weldavo.Core.Extensions;

namespace Match3
{
    public sealed class LevelTaskProgress_RemoveColorPiece : LevelTaskProgress_RequireAmountBase
    {
        public readonly ChipColor Color;

        public LevelTaskProgress_RemoveColorPiece(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
        {
            var amount = GetAmountValue();
            Initialize(amount);
            SetRequiredAmount(amount); // Need for SpoonHighlightChecker
            this.Color = base.TaskData.Color;
        }


        /// <summary>
        /// Отнимает от амаунта target задачи 1
        /// </summary>
        public override bool OnChipModelDestroyed(ChipModelBase model)
        {
            if (IsComplete())
                return false;

            // The color test belongs to the model, so each chip kind decides whether it counts
            // toward this color.
            if (model.IsValidForLevelTask_RemoveColorPiece(Color))
            {
                string uiElementBefore = model.GetUiElementName_FlyToTask_RemovePiece();
                System.Action<ReusableFxGoal> callback = new System.Action<ReusableFxGoal>((ReusableFxGoal prefabObj) => {
                    // No sound name is passed here, unlike the ingredient and arrow tasks.
                    M3Core.Instance.ProcessManager.StartLogicProcess(new CollectLevelTask_FlyAfterIdle_LogicProcess(this, model.rootChip.Pos, prefabObj, -1));
                });
                PlayReleasedGoalFxProcess_LogicProcess logic = new PlayReleasedGoalFxProcess_LogicProcess(uiElementBefore, model.rootChip.Pos, callback);
                M3Core.Instance.ProcessManager.StartLogicProcess(logic);
                M3Core.Instance.GameSounds.PlaySound(AudioClipName.item_to_target_fly);

                return true;
            }

            return false;
        }


        /// <summary>
        /// Для главного HUDа
        /// </summary>
        public override TaskIconType GetTaskIconType()
        {
            return GetRemoveColorIcon(Color);
        }


        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            var str = "LevelTaskTextDescription_RemoveColorPiece".Replace(Utils.Constants.SubstringToReplace_Amount, Amount.ToString());
            // The enum name, such as RED, goes into the text as it is.
            var markColorName = Color.ToString();
            return str.Replace(Utils.Constants.SubstringToReplace_ColorName, markColorName);
        }


        /// <summary>
        /// Для массовых петард
        /// </summary>
        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_RemoveColorPiece(Color);
        }


        /// <summary>
        /// Для ложки
        /// </summary>
        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return new SpoonHighlightChecker_RemoveColorPiece(this);
        }


		// =======================
		// HELPERS
		// =======================
		TaskIconType GetRemoveColorIcon(ChipColor color)
		{
			// Seven colors have icons; any other color throws.
			switch(color)
			{
				case ChipColor.RED: return TaskIconType.REMOVE_COLOR_RED;
				case ChipColor.GREEN: return TaskIconType.REMOVE_COLOR_GREEN;
				case ChipColor.BLUE: return TaskIconType.REMOVE_COLOR_BLUE;
				case ChipColor.YELLOW: return TaskIconType.REMOVE_COLOR_YELLOW;
				case ChipColor.ORANGE: return TaskIconType.REMOVE_COLOR_ORANGE;
				case ChipColor.DARKBLUE: return TaskIconType.REMOVE_COLOR_DARKBLUE;
				case ChipColor.PURPLE: return TaskIconType.REMOVE_COLOR_PURPLE;
			}
			
			throw new System.Exception("Uknown color: " + color);
		}
		

		public override int CalculateDestroyLeft()
		{
			int res = 0;
			
			var target = System.Math.Max(0, Amount);
			var found = new System.Collections.Generic.List<int>();
			// A chip counts if any of its models is valid for the color. Each such chip adds its
			// destroy cost plus 1 for destroying the chip itself.
			M3Core.Instance.Grid.GetChipsByFunc(a => a.Models.Any(m => m.IsValidForLevelTask_RemoveColorPiece(Color))).Do(chip =>
			{
				found.Add(CalculateDestroyLeftForChip(chip) + 1);
			});

			// Keeps only the cheapest target entries when there are more candidates. With Amount 1
			// and costs 2 and 0, the entries are 3 and 1, and only 1 is kept.
			if (found.Count > target)
			{
				found.Sort((a, b) => a - b);
				found = found.GetRange(0, target);
			}

			res = found.Sum();
			// Each required piece with no candidate chip adds 1, so Amount 4 with no candidates
			// gives 4.
			if (target > found.Count)
				res += target - found.Count;
			
			return res;
		}
    }
}
