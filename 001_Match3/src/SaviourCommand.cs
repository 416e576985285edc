/*
 * Stores a save id on player progress; Serialize includes the value so logged commands show which
 * id was written.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using Helpers.Log;
using UnityEngine;

public class SaviourCommand : CommandBase
{
    private readonly long _saveID;
    public SaviourCommand(long saveID)
    {
        _saveID = saveID;
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.SaveID = _saveID;
    }

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()} , Value: {_saveID}";
    }
}
