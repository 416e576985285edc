/*
 * Targets chips of one colour through this filter order: blocked chips of the desired colour,
 * flowerbeds of that colour, any chip of that colour, the shared standard chain, and last any
 * flowerbed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Match3
{
	public sealed class PetardTargetSelector_RemoveColorPiece : PetardTargetSelectorBase
	{
		private readonly ChipColor _desiredColor;

		public PetardTargetSelector_RemoveColorPiece(ChipColor color)
		{
			_desiredColor = color;
			Initialize();
		}

		/// <summary>
		/// Flowerbeds are dropped from isAny, so they are reached only by the final isFlowerbed
		/// filter, after the whole standard chain.
		/// </summary>
		protected override bool canSelectFlowerbedsInIsAny => false;

		protected override List<TargetSelector> GetFiltersForTask()
		{
			List<TargetSelector> result = new List<TargetSelector>();

			result.Add(new TargetSelector(
				"isDesiredColorType, hasAnyBlocker",
				AggregateConditions(
					isDesiredColorType,
					hasAnyBlocker
				),
				Shuffle));

			result.Add(
				new TargetSelector(
					"isDesiredFlowerbed",
					isDesiredFlowerbed,
					Shuffle));

			result.Add(
				new TargetSelector(
					"isDesiredColorType",
					isDesiredColorType,
					Shuffle));
				
			result.AddRange(standartSelectors);

			result.Add(
				new TargetSelector(
					"isFlowerbed",
					isFlowerbed,
					Shuffle));

			return result;
		}

		private bool isDesiredColorType(Chip chip)
		{
			// Compares the integer value of the colour enum with the chip's MatchingValue.
			return chip.Properties.MatchingValue == (int) _desiredColor;
		}

		private bool isDesiredFlowerbed(Chip chip)
		{
			// Relies on a chip with HasFlowerbed having a ChipModelFlowerbed top model. Otherwise
			// the as-cast yields null and reading Color throws.
			return chip.Properties.HasFlowerbed &&
			       (chip.TopModel as ChipModelFlowerbed).Color == _desiredColor;
		}

		private bool isFlowerbed(Chip chip)
		{
			return chip.Properties.HasFlowerbed;
		}

		private bool isAnyColorType(Chip chip)
		{
			return chip.Properties.HasColor;
		}

		/// <summary>
		/// A flowerbed of the desired colour that is marked as a special target goes ahead of the
		/// shared special selectors.
		/// </summary>
		protected override void InitSpecialTargetSelectorsForTask()
		{
			specialTargetsSelectors.Add(
				new TargetSelector(
					"isSpecialTarget, isDesiredFlowerbed",
					AggregateConditions(
						isSpecialTarget,
						isDesiredFlowerbed
					),
					Shuffle));
		}
	}
}
