using System.Collections.Generic;
using Newtonsoft.Json;
using Welrafen.MCMU.GD;

// подсказки по механикам матч-3, уже показанные игроку
public class Match3HelpState
{
    public List<string> ShowedHelps = new List<string>();

    [JsonIgnore]
    private GameSession _gameSession;

    public void SetGameSession(GameSession gameSession)
    {
        _gameSession = gameSession;
    }

    public bool IsShowed(Match3HelpTemplate template)
    {
        return ShowedHelps.Contains(template.Id);
    }

    public void OnHelpShowed(Match3HelpTemplate template)
    {
        if (!IsShowed(template))
            ShowedHelps.Add(template.Id);
        _gameSession?.PlayerProgress.SavePlayerProgress();
    }

    // подсказки уровней, которые игрок уже прошёл, считаются показанными
    public void MigrateIfNeed()
    {
        if (_gameSession == null)
            return;
        int level = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
        foreach (var template in _gameSession.GameData.GetMatch3HelpTemplates())
        {
            if (template.RecommendedLevelNum <= level && !IsShowed(template))
                ShowedHelps.Add(template.Id);
        }
    }

    public void DBG_ClearShowedHelps()
    {
        ShowedHelps.Clear();
    }
}
