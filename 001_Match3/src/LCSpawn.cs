/*
 * Registers a new LC data object in player progress under the given type key and writes an
 * editor-level log line naming it.
 */
using Welrafen.MCMU.GD;
using Helpers.Log;
using UnityEngine;

public class LCSpawn : CommandBase
{
    private readonly string _type;
    private readonly LCData _data;

    public LCSpawn(string type, LCData data)
    {
        _type = type;
        _data = data;
    }

    public override void Execute(GameSession gameSession)
    {
        // Progress holds the object passed in, so later changes such as LCFinish act on that
        // object.
        gameSession.PlayerProgress.AddLCData(_type, _data);
        LogHelper.Log($"LC: spawn  {_data.GetType()}: {_data.Id}", LogLevel.Editor, Color.blue);
    }
}
