/*
 * Turns the music setting on or off in player progress; Serialize includes the value so the logged
 * command shows which state was set.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using Helpers.Log;
using UnityEngine;

public class SetMusicOn : CommandBase
{
    private bool _value;
    public SetMusicOn(bool value)
    {
        _value = value;
    }

    public override void Execute(GameSession gameSession)
    {
        gameSession.PlayerProgress.SettingsState.Music = _value;
    }

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()} , Value: {_value}";
    }
}
