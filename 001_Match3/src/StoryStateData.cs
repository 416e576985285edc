using System;
using System.Collections.Generic;
using Welrafen.MCMU.Managers.Manifest.Entries;
using LoadableContent.Core;

// состояние истории (сюжетного события) у игрока: пройденные уровни, монеты, купленное, обучение
[Serializable]
public class StoryStateData : LCData
{
    public int levelsComplete;
    public int SagaWinsCount;
    public int rewardsCount;
    public int coins;
    public List<string> boughtItemsIds = new List<string>();
    public bool completed;
    public bool tutorialCompleted;
    public bool sceneTutorialCompeted;
    // можно дать последний шанс по окончании (новичкам)
    public bool lastChance;

    public StoryStateData(string id, DistributionData distribution = null) : base(id, distribution)
    {
    }

    public override bool IsActive() => base.IsActive() && !completed;

    // отладка: история как только что начатая
    public void DBG_Reset()
    {
        levelsComplete = 0;
        SagaWinsCount = 0;
        rewardsCount = 0;
        coins = 0;
        boughtItemsIds.Clear();
        completed = false;
        tutorialCompleted = false;
        sceneTutorialCompeted = false;
    }
}
