/*
 * Picks petard targets for jam spreading, with a filter chain chosen by whether JamManager reports
 * jam at the petard's position. With jam present, it prefers special targets and then cells
 * without jam, moving from unblocked cells to blocked ones. Without jam, it prefers cells that
 * already hold jam. Both chains end with the shared standard selectors. Through
 * GetSpecialTargetSelectors, the base CanUseSpecialTargetsSelector checks the special list that
 * matches the jam state.
 */
using IPoint = Match3.IPoint;
using System.Collections.Generic;

namespace Match3
{
	public sealed class PetardTargetSelector_SpreadJam : PetardTargetSelectorBase
	{
		private readonly List<TargetSelector> _filtersIfJamExists;
		private readonly List<TargetSelector> _filtersIfJamNotExists;
		private readonly List<TargetSelector> _specialFiltersIfJamExists;
		private readonly List<TargetSelector> _specialFiltersIfJamNotExists;
		
		public PetardTargetSelector_SpreadJam()
		{
			// Initialize runs first because the lists built below copy specialTargetsSelectors and
			// standartSelectors, which it creates.
			Initialize();

			_specialFiltersIfJamExists = InitSpecialFiltersIfJamExists();
			_specialFiltersIfJamNotExists = InitSpecialFiltersIfJamNotExists();
			// The special lists are built before the full chains because the chains copy them with
			// AddRange, which would throw on a null list.
			_filtersIfJamExists = InitFiltersIfJamExists();
			_filtersIfJamNotExists = InitFiltersIfJamNotExists();
		}

		public override Cell GetPetardTarget(IPoint pos, bool canSelectPetard)
		{
			_canSelectPetard = canSelectPetard;
			
			// Unlike the base version, pos chooses the chain, and the matching target is returned
			// directly instead of being fetched again from the grid.
			var filtersCollection = _filtersIfJamExists;
			
			if (!M3Core.Instance.JamManager.JamExists(pos))
				filtersCollection = _filtersIfJamNotExists;
			
			foreach (var filter in filtersCollection)
			{
				var target = filter.GetTarget(isCanSelectPetard);
				if (target != null && !target.Chip.States.Freezed.Exists())
					return target;
			}
			
			return M3Core.Instance.Grid.GetRandomCell(randomCell);
		}

		protected override List<TargetSelector> GetSpecialTargetSelectors(IPoint pos)
		{
			if (M3Core.Instance.JamManager.JamExists(pos))
				return _specialFiltersIfJamExists;
			else
				return _specialFiltersIfJamNotExists;
		}

		private List<TargetSelector> InitFiltersIfJamExists()
		{
			List<TargetSelector> result = new List<TargetSelector>();

			result.AddRange(_specialFiltersIfJamExists);

			// Among jam-free chips, unblocked ones are tried first, then static licorice, static
			// blockers, licorice and other blockers.
			result.Add(
				new TargetSelector(
					"hasNoJam, hasNoBlocker, hasNoStaticBlocker",
					AggregateConditions(
						hasNoJam, 
						hasNoBlocker,
						hasNoStaticBlocker
					),
					Shuffle));

			result.Add(
				new TargetSelector(
					"hasNoJam, isLicoriceStatic",
					AggregateConditions(
						hasNoJam, 
						isLicoriceStatic
					),
					Shuffle));
			
			result.Add(
				new TargetSelector(
					"hasNoJam, hasAnyStaticBlocker",
					AggregateConditions(
						hasNoJam, 
						hasAnyStaticBlocker
					),
					Shuffle));

			result.Add(
				new TargetSelector(
					"hasNoJam, isLicorice",
					AggregateConditions(
						hasNoJam, 
						isLicorice
					),
					Shuffle));

			result.Add(
				new TargetSelector(
					"hasNoJam, hasAnyBlocker",
					AggregateConditions(
						hasNoJam, 
						hasAnyBlocker
					),
					Shuffle));
			
			result.AddRange(standartSelectors);

			return result;
		}
		
		private List<TargetSelector> InitFiltersIfJamNotExists()
		{
			List<TargetSelector> result = new List<TargetSelector>();

			result.AddRange(_specialFiltersIfJamNotExists);

			// With no jam at the petard's position, the chain looks for cells that already have
			// jam, in the same blocker order as the jam-free chain.
			result.Add(
				new TargetSelector(
					"hasJam, isLicoriceStatic",
					AggregateConditions(
						hasJam, 
						isLicoriceStatic
					),
					Shuffle));
			
			result.Add(
				new TargetSelector(
					"hasJam, hasAnyStaticBlocker",
					AggregateConditions(
						hasJam, 
						hasAnyStaticBlocker
					),
					Shuffle));

			result.Add(
				new TargetSelector(
					"hasJam, isLicorice",
					AggregateConditions(
						hasJam, 
						isLicorice
					),
					Shuffle));

			result.Add(
				new TargetSelector(
					"hasJam, hasAnyBlocker",
					AggregateConditions(
						hasJam, 
						hasAnyBlocker
					),
					Shuffle));
			
			result.AddRange(standartSelectors);

			return result;
		}

		private List<TargetSelector> InitSpecialFiltersIfJamExists()
		{
			List<TargetSelector> result = new List<TargetSelector>();

			// When jam is present, special targets without jam are tried before the shared special
			// selectors.
			result.Add(
				new TargetSelector(
						"isSpecialTarget, hasNoJam",
						AggregateConditions(
							isSpecialTarget,
							hasNoJam
						),
						Shuffle));
				
			result.AddRange(specialTargetsSelectors);
			
			return result;
		}

		private List<TargetSelector> InitSpecialFiltersIfJamNotExists()
		{
			List<TargetSelector> result = new List<TargetSelector>();
			
			result.AddRange(specialTargetsSelectors);
		
			return result;
		}

		/// <summary>
		/// Returns null because this class runs its own jam-dependent chains instead of base
		/// filters.
		/// </summary>
		protected override List<TargetSelector> GetFiltersForTask()
		{
			return null;
		}

		/// <summary>
		/// No task-specific special selectors, so only the shared ones from the base class are
		/// used.
		/// </summary>
		protected override void InitSpecialTargetSelectorsForTask()
		{

		}
	}
}
