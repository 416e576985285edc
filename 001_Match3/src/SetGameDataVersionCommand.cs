/*
 * Records the game data version, a long that the precondition treats as a timestamp. The
 * precondition checks that the new value is newer than the old one, and Execute stores only the
 * new one.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using UnityEngine;

public class SetGameDataVersionCommand : CommandBase
{
    private readonly long _newVersion;
    /// <summary>
    /// Kept only for the precondition, Serialize and the analytics parameters; Execute never writes
    /// it.
    /// </summary>
    private readonly long _oldVersion;
    public SetGameDataVersionCommand(long oldVersion, long newVersion)
    {
        _oldVersion = oldVersion;
        _newVersion = newVersion;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(() => { return RequirementChecks.NewTimestampIsNewerThanOld(_oldVersion, _newVersion); },
                RequirementCheckFailureBehavior.Continue)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.CurrentGameDataVersion = _newVersion;
    }

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()} , OldVersion: {this._oldVersion}, NewVersion {this._newVersion}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParameters = new Dictionary<string, object>();
        // Both versions go to analytics as raw long values.
        customParameters.Add("OldVersion", _oldVersion);
        customParameters.Add("NewVersion", _newVersion);
        return customParameters;
    }
}
