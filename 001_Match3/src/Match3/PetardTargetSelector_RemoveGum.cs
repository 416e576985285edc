/*
 * Chooses petard targets for a gum-removal task: gum cells sorted by a shuffle combined with
 * descending gum level, then any cell in shuffled order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
#region PetardTargetSelector_RemoveGum

public sealed class PetardTargetSelector_RemoveGum : PetardTargetSelectorBase
{
	public PetardTargetSelector_RemoveGum()
	{
		Initialize();
	}

	// PetardTargetSelectorBase

	protected override List<TargetSelector> GetFiltersForTask()
	{
		var targetSelectors = new List<TargetSelector>()
		{
			new TargetSelector("isGum", isGum, AggregateSorters(Shuffle, OrderByDescendingGumLevel)),
			new TargetSelector("isAny", isAny, Shuffle),
		};

		return targetSelectors;
	}

	// PetardTargetSelectorBase

	protected override void InitSpecialTargetSelectorsForTask()
	{
	}
}

#endregion
}
