/*
 * Shows a confirmation message taken from an LDCommandConfirmationModel and runs the model's
 * action only when OK is pressed. Cancel just closes the window.
 */
using System;
using TMPro;
using UnityEngine;

public class LDCommandConfirmationWindow : LDBaseWindow
{
	[SerializeField]
    private TextMeshProUGUI message;

	/// <summary>
	/// Starts as a no-op so OkClicked can still invoke it when Open returned early on a wrong model
	/// type.
	/// </summary>
	private Action confirmedEvent = () => { };

	public override void Open(LDBaseWindowModel model)
	{
		base.Open(model);

		LDCommandConfirmationModel commandModel = model as LDCommandConfirmationModel;
		if(commandModel == null)
		{
			Debug.LogError("CommandConfirmation window model missed");
			return;
		}
		message.text = commandModel.message;
		this.confirmedEvent = commandModel.confirmedEvent;
	}

	[UICallback]
	public void CancelClicked()
	{
		controller.CloseWindow();
	}

	[UICallback]
	public void OkClicked()
	{
		// The action runs before the window closes.
		this.confirmedEvent();
		controller.CloseWindow();
	}
}
