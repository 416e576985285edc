using System;
using Welrafen.MCMU.Managers.Manifest.Entries;
using LoadableContent.Core;

// состояние турнира у игрока: очки, место и ид. в таблице лидеров на сервере, взятые награды
[Serializable]
public class TOStateData : LCData
{
    public int Score;
    public int Place;
    public int InternalUserID;
    public int LeaderboardID;
    public bool InitRewardTaken;
    public long InitRewardTakenAtSeconds;
    public bool FinishRewardTaken;

    public TOStateData(string id, DistributionData distribution = null) : base(id, distribution) { }
}
