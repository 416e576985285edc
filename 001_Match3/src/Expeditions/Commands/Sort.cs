/*
 * Wraps a sorting pass over the visual grid, map grid and palette as an always-valid command.
 */
using Expeditions.Managers;
using Expeditions.Map;
using Expeditions.Palette;

namespace Expeditions.Commands
{
	public class Sort : EECommand
	{
		private SortingManager _manager;

		public Sort(VisualIsometricGrid grid, MapGrid mapGrid, EEPaletteTable paletteTable)
		{
			// The manager is built once, at construction.
			_manager = new SortingManager(grid, mapGrid, paletteTable);
		}

		public override void Do()
		{
			_manager.Sort();
		}

		public override void Undo()
		{
		}

		public override bool IsValid()
		{
			return true;
		}
	}
}
