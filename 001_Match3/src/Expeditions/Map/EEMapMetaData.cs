/*
 * Serializable extra data for a map: a list of analyzer entries, each an index plus a selection of
 * grid positions. Clear empties every selection, then drops the list and leaves Analyzer null.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace Expeditions.Map
{
	[Serializable]
	public class EEMapMetaData
	{
		[Serializable]
		public class AnalyzerData
		{
			public int Index;
			public List<GridPosition> Selection;
		}

		public List<AnalyzerData> Analyzer = new List<AnalyzerData>();

		public void Clear()
		{
			if (Analyzer != null)
			{
				Analyzer.Do_iter(a =>
				{
					if (a != null)
						a.Selection?.Clear();
				});
				Analyzer.Clear();
				Analyzer = null;
			}
		}
	}
}
