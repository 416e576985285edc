using Weldavo.Core;
using UnityEngine.UI;

namespace Expeditions.EditorMenu.Palette
{
	public class EEPaletteView : ListView<EEPaletteElementView>
	{
		public ToggleGroup ToggleGroup;
	}
}
