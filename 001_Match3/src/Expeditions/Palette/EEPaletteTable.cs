using System;
using System.Collections.Generic;
using Expeditions.Resources;

namespace Expeditions.Palette
{
	/// <summary>The brushes the map resources find (their palettes' and their own) by hash; an unknown hash gives the fallback brush.</summary>
	public class EEPaletteTable : IDisposable
	{
		private readonly EEMapResources _resources;
		private readonly Dictionary<int, EEBrush> _brushes = new Dictionary<int, EEBrush>();

		public EEPaletteTable(EEMapResources resources)
		{
			_resources = resources;
		}

		public EEBrush GetBrush(int hash)
		{
			if (!_brushes.TryGetValue(hash, out var brush)) _brushes[hash] = brush = _resources.GetBrush(hash) ?? _resources.BrushFallback;
			return brush;
		}

		public void Dispose()
		{
			_brushes.Clear();
		}
	}
}
