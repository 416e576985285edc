/*
 * Ends the given LC data object with the supplied reason and writes an editor-level log line
 * naming its type and id.
 */
using Welrafen.MCMU.GD;
using Helpers.Log;
using UnityEngine;

public class LCFinish : CommandBase
{
    private readonly LCData _data;
    private readonly OfferFinishReason _reason;

    public LCFinish(LCData data, OfferFinishReason reason)
    {
        _data = data;
        _reason = reason;
    }

    public override void Execute(GameSession data)
    {
        // The session argument is unused; the command acts only on the object it was constructed
        // with.
        _data.Finish(_reason);
        LogHelper.Log($"LC: finish {_data.GetType()}: {_data.Id} with reason: {_reason}", LogLevel.Editor, Color.blue);
    }
}
