using System;
using System.Collections.Generic;

namespace Expeditions.Palette
{
	/// <summary>The brushes of the loaded palettes by hash; an unknown hash gives the fallback brush.</summary>
	public class EEPaletteTable : IDisposable
	{
		private readonly EEBrush _fallback;
		private readonly Dictionary<int, EEBrush> _brushes = new Dictionary<int, EEBrush>();

		public EEPaletteTable(EEBrush fallback)
		{
			_fallback = fallback;
		}

		public void Add(List<EEPalette> palettes)
		{
			foreach (var palette in palettes)
			{
				foreach (var brush in palette.Views)
				{
					if (brush != null) _brushes[brush.Hash] = brush;
				}
			}
		}

		public EEBrush GetBrush(int hash)
		{
			return _brushes.TryGetValue(hash, out var brush) ? brush : _fallback;
		}

		public void Dispose()
		{
			_brushes.Clear();
		}
	}
}
