/*
 * List view of palette cells with its own toggle group and indexed access to the created
 * instances.
 */
using Weldavo.Core;
using UnityEngine.UI;

namespace Expeditions.EditorMenu.Palette
{
	public class EEPaletteView : ListView<EEPaletteElementView>
	{
		public ToggleGroup ToggleGroup;

		public EEPaletteElementView this[int index] => Instances[index];
	}
}
