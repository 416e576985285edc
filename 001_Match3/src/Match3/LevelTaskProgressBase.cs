/*
 * Tracks one level goal's remaining count and builds the right goal class for a level task's data.
 * A subclass constructor calls Initialize with its starting count. Board events then reach the
 * goal through the virtual On... hooks, which subclasses override to change the count. Two
 * counters run side by side: Amount is the settled value, and AmountAfterAnim is the value
 * expected once running animations finish. The second counter is what tells the container that a
 * goal is about to be met. The static helpers add up the blocker levels still left on a chip, for
 * destroy-left estimates.
 */
using System;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
	public abstract class LevelTaskProgressBase
	{
		public readonly ILevelTaskData TaskData;
		protected readonly GameData GameData;

		public int Amount { get; protected set; }
		public int TotalAmount { get; protected set; }
		public int AmountAfterAnim { get; private set; }

		protected LevelTaskProgressBase(GameData gameData, ILevelTaskData taskData)
		{
			GameData = gameData;
			TaskData = taskData;
		}

		/// <summary>
		/// Sets all three counters to the same start value, so progress begins at 0/amount;
		/// subclasses call it from their constructors before any change is applied.
		/// </summary>
		protected void Initialize(int amount)
		{
			Amount = amount;
			TotalAmount = amount;
			AmountAfterAnim = amount;
		}

		public bool IsComplete()
		{
			return Amount <= 0;
		}

		/// <summary>
		/// By default the start count is the level data's Amount; subclasses that derive the goal
		/// from the board override it.
		/// </summary>
		protected virtual int GetAmountValue()
		{
			return TaskData.Amount;
		}

		/// <summary>
		/// Shows collected over total: with TotalAmount 20 and Amount 5 it gives "15/20". The
		/// collected part is wrapped in a red rich-text color tag only when the caller asks for it
		/// and the goal is not yet met.
		/// </summary>
		public string TaskProgressString(bool useRedForUndone = false)
		{
			if (IsComplete() || !useRedForUndone)
				return string.Format("{0}/{1}", TotalAmount - Amount, TotalAmount);

			return string.Format("<color=red>{0}</color>/{1}", TotalAmount - Amount, TotalAmount);
		}

		/// <summary>
		/// Applies a settled change, negative for progress, and clamps the result at zero. The
		/// completion sound plays on every call that leaves the goal complete, including calls made
		/// when it was already at zero.
		/// </summary>
		public void AmountChanged(int delta)
		{
			Amount += delta;
			if (Amount < 0)
				Amount = 0;
			if (IsComplete())
				M3Core.Instance.GameSounds.PlaySound(AudioClipName.target_complete);
		}

		/// <summary>
		/// Updates the predicted count, clamped at zero. It notifies the container only on the call
		/// that moves the prediction from not complete to complete, so the container can drop this
		/// goal from its uncompleted list.
		/// </summary>
		public void AmountWillBeChangedAfterAnim(int delta)
		{
			bool wasComplete = WillBeCompletedAfterAnim();
			AmountAfterAnim += delta;
			if (AmountAfterAnim < 0)
				AmountAfterAnim = 0;
			if (!wasComplete && WillBeCompletedAfterAnim())
				M3Core.Instance.LevelTasksProgress.OnTaskWillBeCompletedAfterAnim(this);
		}

		/// <summary>
		/// Gives the share done as a whole percent, truncated: 15 of 20 collected gives 75.
		/// </summary>
		public int GetProgressPercents()
		{
			return (int)(100.0f * (TotalAmount - Amount) / TotalAmount);
		}

		public bool WillBeCompletedAfterAnim()
		{
			// True once either counter reaches zero, so a settled completion counts even if the
			// prediction lags behind.
			return IsComplete() || AmountAfterAnim <= 0;
		}

		/// <summary>
		/// Returns false here; the container reports true when any task returns true for the
		/// destroyed model. The other hooks below do nothing unless a subclass overrides them.
		/// </summary>
		public virtual bool OnChipModelDestroyed(ChipModelBase model)
		{
			return false;
		}

		public virtual void OnUndertileDestroyed(UndertileObject obj)
		{
		}

		public virtual void OnMatch(MatchInfo match)
		{
		}

		public virtual void OnTileHit()
		{
		}

		public virtual void OnWaxRemoved()
		{ 
		}

		public virtual void OnWaxCreated()
		{
		}

		public virtual void OnJamSpreaded()
		{
		}

		public virtual void OnSpiderWebCreated()
		{
		}

		public virtual void OnGumJarHitted(ChipModelGumJar model)
		{
		}
		
		public virtual void OnDonutBoxHitted(ChipModelDonutBox model)
		{
		}

		public abstract TaskIconType GetTaskIconType();
		public abstract string GetTaskTextDescription();
		public abstract string GetTaskProgressTextOnDefeat();
		public abstract PetardTargetSelectorBase GetPetardTargetSelector();
		public abstract SpoonHighlightCheckerBase GetSpoonHighlightChecker();

		/// <summary>
		/// Maps the level data's task type to its goal class; any type not listed throws, so each
		/// new task type needs a case here.
		/// </summary>
		public static LevelTaskProgressBase CreateLevelTaskProgress(GameData gameData, ILevelTaskData data)
		{
			switch (data.Type)
			{
				case LevelTaskType.REMOVE_PIECE:
					return new LevelTaskProgress_RemovePiece(gameData, data);
				case LevelTaskType.REMOVE_GUM:
					return new LevelTaskProgress_RemoveGum(gameData, data);
				case LevelTaskType.REMOVE_COLOR:
					return new LevelTaskProgress_RemoveColorPiece(gameData, data);
				case LevelTaskType.REMOVE_LINE:
					return new LevelTaskProgress_RemoveLine(gameData, data);
				case LevelTaskType.REMOVE_ARROW:
					return new LevelTaskProgress_RemoveArrow(gameData, data);
				case LevelTaskType.REMOVE_TILE:
					return new LevelTaskProgress_RemoveTile(gameData, data);
				case LevelTaskType.LOWER_INGRIDIENT:
					return new LevelTaskProgress_LowerIngredient(gameData, data);
				case LevelTaskType.REMOVE_BONUS:
					return new LevelTaskProgress_RemoveBonus(gameData, data);
				case LevelTaskType.REMOVE_SPIDERWEB:
					return new LevelTaskProgress_RemoveSpiderweb(gameData, data);
				case LevelTaskType.REMOVE_WAX:
					return new LevelTaskProgress_RemoveWax(gameData, data);
				case LevelTaskType.SPREAD_JAM:
					return new LevelTaskProgress_SpreadJam(gameData, data);
				case LevelTaskType.REMOVE_GOLDBAR:
					return new LevelTaskProgress_RemoveUndertile(gameData, data);
				case LevelTaskType.RELEASE_INGRIDIENT:
					return new LevelTaskProgress_ReleaseIngredient(gameData, data);
				case LevelTaskType.RELEASE_GUMJAR:
					return new LevelTaskProgress_ReleaseGumJar(gameData, data);
				case LevelTaskType.RELEASE_DONUTS:
					return new LevelTaskProgress_ReleaseDonutBox(gameData, data);
				default:
					throw new Exception("Uknown LevelTaskType: " + data.Type);
			}
		}

		/// <summary>
		/// Estimate of hits still needed; it is zero unless a subclass counts it from the board.
		/// </summary>
		public virtual int CalculateDestroyLeft()
		{
			return 0;
		}

		/// <summary>
		/// Adds the level of each blocker layer that the chip's properties flag. Chocolate is then
		/// added again minus one, so a level-3 chocolate chip counts 3 + 2 = 5. A null chip counts
		/// 0.
		/// </summary>
		protected static int CalculateDestroyLeftForChip(Chip chip)
		{
			if (chip == null) return 0;
			var result = 0;
			if (chip.Properties.IsChocolate)
				result += GetLevelOf<ChipModelChocolate>(chip);
			if (chip.Properties.HasGum)
				result += GetLevelOf<ChipModelGum>(chip);
			if (chip.Properties.HasHoney)
				result += GetLevelOf<ChipModelHoney>(chip);
			if (chip.Properties.HasDough)
				result += GetLevelOf<ChipModelDough>(chip);			
			if (chip.Properties.HasBlock)
				result += GetLevelOf<ChipModelBlock>(chip);
				
			var choclateLevel = GetLevelOf<ChipModelChocolate>(chip);
			if (choclateLevel > 0)
				result += choclateLevel - 1;
			
			return result;
		}

		/// <summary>
		/// Returns the level of the first model of type T on the chip, or 0 when the chip is null
		/// or has no such model.
		/// </summary>
		private static int GetLevelOf<T>(Chip chip) where T : ChipModelMultiLevelBase
		{
			int ret = 0;
			if (chip != null)
			{
				var modelBase = chip.Models.FirstOrDefault(a => a is T);
				if (modelBase != null)
				{
					var m = modelBase as ChipModelMultiLevelBase;
					if (m != null)
						ret = m.Level;
				}
			}

			return ret;
		}
	}
}
