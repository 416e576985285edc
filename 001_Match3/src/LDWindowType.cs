/*
 * Window kinds, implicitly numbered 0 to 9, so reordering members changes their numeric values.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;


public enum LDWindowType
{
	NewLevelWindow,
	ErrorWindow,
	EditGeneratorWindow,
	FilesBrowser,
	ConfigureGeneratingItemsWindow,
	ConfigureMysteryBombWindow,
	EditGoalWindow,
	DradaroStarterWindow,
	CommandConfirmationWindow,
	QuitConfirmationWindow
}
