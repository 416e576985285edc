/*
 * Picks the cell a petard flies to by running an ordered chain of TargetSelector filters and
 * taking the first non-frozen chip that one of them yields. Initialize fills the special-target
 * list (task entries first, then the shared blocker and licorice entries) and the standard
 * fallback list. It then lets the base class set up _filters and puts the special selectors at the
 * front of it. Each public query writes _canSelectPetard before filtering, and isCanSelectPetard
 * and isAny read that flag while the filters run.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using IPoint = Match3.IPoint;

namespace Match3
{
	public abstract class PetardTargetSelectorBase : TargetChipSelectorBase
	{
		protected List<TargetSelector> specialTargetsSelectors;
		protected List<TargetSelector> standartSelectors;

		protected bool _canSelectPetard;
		
		
		protected override void Initialize()
		{
			specialTargetsSelectors = new List<TargetSelector>();
			// Task-specific special selectors are added before the shared ones, so they are tried
			// first.
			InitSpecialTargetSelectorsForTask();
			InitBaseSpecialTargetsSelectors();
			// standartSelectors must exist before any call to GetFiltersForTask, because
			// subclasses copy it with AddRange, which throws on a null list.
			InitStandartSelectors();
			
			base.Initialize();
			
			// Inserting at index 0 keeps every special selector, in its list order, ahead of the
			// filters set up by base.Initialize.
			if(_filters != null)
				_filters.InsertRange(0, specialTargetsSelectors);
		}
		
		protected void InitBaseSpecialTargetsSelectors()
		{
			specialTargetsSelectors.Add(
				new TargetSelector(
					"isSpecialTarget, hasAnyStaticBlocker",
					AggregateConditions(
						isSpecialTarget,
						hasAnyStaticBlocker
					),
					Shuffle));
			
			specialTargetsSelectors.Add(
				new TargetSelector(
					"isSpecialTarget, isLicorice",
					AggregateConditions(
						isSpecialTarget,
						isLicorice
					),
					Shuffle));
			
			specialTargetsSelectors.Add(
				new TargetSelector(
					"isSpecialTarget, hasAnyBlocker",
					AggregateConditions(
						isSpecialTarget,
						hasAnyBlocker
					),
					Shuffle));
		}

		protected virtual List<TargetSelector> GetSpecialTargetSelectors([CanBeNull] IPoint pos)
		{
			return specialTargetsSelectors;
		}

		protected void InitStandartSelectors()
		{
			standartSelectors = new List<TargetSelector>();
			
			standartSelectors.Add(
					new TargetSelector(
							"isPetard, hasAnyBlocker",
							AggregateConditions(
									isPetard,
									hasAnyBlocker
							),
							Shuffle));
				
				standartSelectors.Add(
						new TargetSelector(
								"isLicoriceStatic",
								isLicoriceStatic,
								Shuffle));
				
				standartSelectors.Add(
						new TargetSelector(
								"hasAnyStaticBlocker",
								hasAnyStaticBlocker,
								Shuffle));
				
				standartSelectors.Add(
					new TargetSelector(
						"isLicorice",
						isLicorice,
						Shuffle));
			
				standartSelectors.Add(
					new TargetSelector(
						"hasAnyBlocker",
						hasAnyBlocker,
						Shuffle));

				standartSelectors.Add(
						new TargetSelector(
								"isCanSelectPetard, isPetard",
								AggregateConditions(
										isCanSelectPetard,
										isPetard
								),
								Shuffle));

				standartSelectors.Add(
					new TargetSelector(
						"isAnyExceptUntouchable",
						isAnyExceptUntouchable,
						Shuffle));

				standartSelectors.Add(
					new TargetSelector(
						"isAny",
						isAny,
						Shuffle));
		}

		/// <summary>
		/// Tries the filters in list order and passes isCanSelectPetard to each as an extra
		/// condition. A frozen chip does not stop the loop; it moves on to the next filter. pos is
		/// not read here. If no filter qualifies, a random grid cell is returned.
		/// </summary>
		public virtual Cell GetPetardTarget([NotNull] IPoint pos, bool canSelectPetard)
		{
			_canSelectPetard = canSelectPetard;
			
			foreach (TargetSelector filter in _filters)
			{
				var target = filter.GetTarget(isCanSelectPetard);
				if (target != null && !target.Chip.States.Freezed.Exists())
					return M3Core.Instance.Grid.GetCell(target.Pos.X, target.Pos.Y);
			}
			
			return M3Core.Instance.Grid.GetRandomCell(randomCell);
		}
		

		/// <summary>
		/// Reports whether any special selector for pos yields a non-frozen chip, and stops at the
		/// first hit. It writes canSelectPetard into the shared flag that the filter conditions
		/// read.
		/// </summary>
		public bool CanUseSpecialTargetsSelector([NotNull] IPoint pos, bool canSelectPetard)
		{
			bool result = false;
			bool oldCanSelectPetard = _canSelectPetard;
			_canSelectPetard = canSelectPetard;
			
			foreach (TargetSelector filter in GetSpecialTargetSelectors(pos))
			{
				var target = filter.GetTarget(isCanSelectPetard);
				if (target != null && !target.Chip.States.Freezed.Exists())
				{
					result = true;
					break;
				}
			}
			_canSelectPetard = canSelectPetard;
			
			return result;
		}

		/// <summary>
		/// Only a petard with no blocker is gated by the flag. When _canSelectPetard is false, such
		/// a chip fails, while a petard with a blocker or any non-petard chip passes.
		/// </summary>
		protected bool isCanSelectPetard(Chip chip)
		{
			var result = true;

			if (isPetard(chip) && hasNoBlocker(chip))
			{
				result = result && _canSelectPetard;
			}
			
			return result;
		}

		/// <summary>
		/// The catch-all filter always excludes penguin ingredients, excludes petards unless the
		/// flag allows them, and excludes flowerbeds when the subclass turns them off.
		/// </summary>
		protected override bool isAny(Chip chip)
		{
			var result = !chip.Properties.HasIngredientPenguin;
			
			if (!_canSelectPetard)
				result = result && !chip.Properties.HasPetard;

			if (!canSelectFlowerbedsInIsAny)
				result = result && !chip.Properties.HasFlowerbed;
			
			return result;
		}

		protected abstract void InitSpecialTargetSelectorsForTask();

		/// <summary>
		/// Subclasses return false here to keep flowerbeds out of the catch-all isAny filter.
		/// </summary>
		protected virtual bool canSelectFlowerbedsInIsAny => true;
	}
}
