/*
 * Data passed to the command confirmation window: the message to show and the action to run on
 * confirmation.
 */
using System;

public class LDCommandConfirmationModel : LDBaseWindowModel
{
    public Action confirmedEvent;
    public string message;

    public LDCommandConfirmationModel(Action confirmed, string message)
    {
        confirmedEvent = confirmed;
        this.message = message;
    }
}
