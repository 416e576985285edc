/*
 * Confirms quitting: OK sets the quit handler's accepted flag, then quits the application; Cancel
 * closes.
 */
using TMPro;
using UnityEngine;

public class LDQuitConfirmationWindow : LDBaseWindow
{
	public override void Open(LDBaseWindowModel model)
	{
		base.Open(model);
	}

	[UICallback]
	public void CancelClicked()
	{
		controller.CloseWindow();
	}

	[UICallback]
	public void OkClicked()
	{
        LDQuitHandler.instance.quitAccepted = true;
		Application.Quit();
	}
}
