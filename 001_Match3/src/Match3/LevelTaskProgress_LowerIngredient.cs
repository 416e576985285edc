/*
 * Task progress for ingredient chips that must reach exit cells. Each destroyed ingredient is
 * reported with a goal-flight effect. The work left is estimated by walking each ingredient toward
 * its nearest reachable exit with CalculatePath, whose walk moves only toward larger Y or sideways
 * toward the exit.
 */
using Weldavo.Core.Extensions;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Debug = UnityEngine.Debug;

namespace Match3 {
	
	public sealed class LevelTaskProgress_LowerIngredient : LevelTaskProgress_RequireAmountBase {
		public LevelTaskProgress_LowerIngredient(GameData gameData, ILevelTaskData taskData)
			: base(gameData, taskData) {
			var amount = GetAmountValue();
			Initialize(amount);
			SetRequiredAmount(amount);
			// The task registers with the manager only after the required amount is set.
			M3Core.Instance.LowerIngredientManager.OnTaskInit(this);
		}

		public override bool OnChipModelDestroyed(ChipModelBase model) {
			// Once the task is complete, destroyed chips are no longer handled.
			if (IsComplete()) {
				return false;
			}
			var chipModelIngredient = model as ChipModelIngredient;
			if (chipModelIngredient != null) {
				var controllerUniqueName = chipModelIngredient.GetUiElementName_FlyToTask_LowerIngredientPenguin();
				// The penguin flight starts only when the released goal effect begins flying, and
				// it uses the effect object passed in.
				System.Action<ReusableFxGoal> onFlightStartAction = prefabObj => {
					M3Core.Instance.ProcessManager.StartLogicProcess(new Penguin_FlyAfterIdle_LogicProcess(this, model.rootChip.Pos, prefabObj, -1, AudioClipName.item_to_target_1.ToString()));
				};
				var logicP = new PlayReleasedGoalFxProcess_LogicProcess(controllerUniqueName, model.rootChip.Pos, onFlightStartAction);
				M3Core.Instance.ProcessManager.StartLogicProcess(logicP);
				M3Core.Instance.GameSounds.PlaySound(AudioClipName.item_to_target_fly);
				return true;
			}
			return false;
		}

		public override TaskIconType GetTaskIconType() {
			return TaskIconType.LOWER_INGRIDIENT;
		}

		public override string GetTaskTextDescription() {
			return "LevelTaskTextDescription_RemoveHourglass";
		}

		public override PetardTargetSelectorBase GetPetardTargetSelector() {
			return new PetardTargetSelector_RemoveHourGlass();
		}

		public override SpoonHighlightCheckerBase GetSpoonHighlightChecker() {
			return new SpoonHighlightChecker_LowerIngredient(this);
		}

		public override int CalculateDestroyLeft() {
			var destroyLeft = 0;

			var ingredients = M3Core.Instance.Grid.GetChipsByFunc(a => a.Properties.HasIngredientPenguin).Select(a => a.Pos).ToList();
			var exits = M3Core.Instance.Grid.GetCellsByFunc(a => M3Core.Instance.LowerIngredientManager.IngredientExitExists(a.Pos)).Select(a => a.Pos).ToList();
			foreach (var ingredient in ingredients) {
				var path = CalculatePath(ingredient, exits);
				if (path == null) {
					continue;
				}
				foreach (var pos in path) {
					var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
					if (cell == null || cell.Chip == null) {
						continue;
					}

					// Each chip on the path costs what CalculateDestroyLeftForChip reports, plus 1
					// for moving the ingredient. Empty or missing cells cost nothing, and
					// ingredients with no path add 0.
					destroyLeft += LevelTaskProgressBase.CalculateDestroyLeftForChip(cell.Chip) + 1/*move ingredientPenguin*/;
				}
			}

			return destroyLeft;
		}

		private List<IPoint> CalculatePath(IPoint from, List<IPoint> to) {
			List<IPoint> path = null;

			// The method sorts a copy, so the caller's exit list keeps its order. Exits are tried
			// nearest first, and List.Sort may reorder exits at equal distance.
			var dest = new List<IPoint>(to);
			dest.Sort((p1, p2) => {
				var a = IPoint.Distance(p1, from);
				var b = IPoint.Distance(p2, from);
				if (a > b) {
					return 1;
				}
				if (a < b) {
					return -1;
				}
				return 0;
			});
			while (path == null && dest.Count > 0) {
				path = new List<IPoint>();
				var curTarget = dest[0];
				dest.RemoveAt(0);

				var dirX = curTarget.X - from.X;
				if (dirX != 0) {
					dirX = dirX > 0 ? 1 : -1;
				}
				var dirY = 1;

				var curIter = (IPoint?)from;
				while (curIter != null) {
					var nextIter = (IPoint?)null;
					// Each step prefers +1 in Y while below the exit's row, and otherwise moves
					// one cell sideways toward the exit's X. If neither cell exists, this exit
					// fails and the next one is tried, so exits with smaller Y, or at the start
					// cell, are never reached.
					if (curIter.Value.Y < curTarget.Y && M3Core.Instance.Grid.CellExists(curIter.Value.X, curIter.Value.Y + dirY)) {
						nextIter = new IPoint(curIter.Value.X, curIter.Value.Y + dirY);

					} else if ((curTarget.X - curIter.Value.X) * dirX > 0 && M3Core.Instance.Grid.CellExists(curIter.Value.X + dirX, curIter.Value.Y)) {
						nextIter = new IPoint(curIter.Value.X + dirX, curIter.Value.Y);

					} else {
						path = null;
						break;
					}
					curIter = null;
					if (nextIter != null) {
						// The exit cell ends the walk but is still added. Example: from (2,1) to
						// (3,3), the path is (2,2), (2,3), (3,3), without the start cell.
						if (nextIter.Value.X != curTarget.X || nextIter.Value.Y != curTarget.Y) {
							curIter = nextIter;
						}
						path.Add(nextIter.Value);
					}
				}
			}
			return path;
		}
	}
}
