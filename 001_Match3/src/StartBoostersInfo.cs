using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;

/// <summary>
/// Выбранные перед уровнем стартовые бустеры и правила их открытия: бустер открыт с уровня RequiresLevel
/// (индекс текущего уровня игрока), на этом уровне он даётся бесплатно для обучения.
/// Вне обычной карты (canShowTutorial = false) бустеры не закрыты и обучения нет.
/// </summary>
public class StartBoostersInfo
{
    public List<StartBooster> selectedBoosters = new List<StartBooster>();

    private static int CurrentLevelIndex(PlayerProgress playerProgress)
    {
        return playerProgress.Match3ProgressState.currentLevelIndex;
    }

    public static bool IsBoosterUnlocked(PlayerProgress playerProgress, StartBoosterTemplate template, bool canShowTutorial)
    {
        return !canShowTutorial || CurrentLevelIndex(playerProgress) >= template.RequiresLevel;
    }

    public static bool IsBoosterUnlocked(GameSession gameSession, StartBoosterType type)
    {
        return IsBoosterUnlocked(gameSession.PlayerProgress, gameSession.GameData.GetBoosterTemplate(type), true);
    }

    public static bool IsTutorialFree(GameSession gameSession, StartBoosterType type, bool canShowTutorial)
    {
        return canShowTutorial
               && CurrentLevelIndex(gameSession.PlayerProgress) == gameSession.GameData.GetBoosterTemplate(type).RequiresLevel;
    }

    // бустер, который даётся бесплатно (обучение) на уровне levelIndex; None — такого нет
    public static StartBoosterType GetFreeBoosterOnLevel(int levelIndex, GameSession gameSession, bool canShowTutorial)
    {
        if (!canShowTutorial) return StartBoosterType.None;
        var template = gameSession.GameData.GetAllBoosterTemplates().FirstOrDefault(t => t.RequiresLevel == levelIndex);
        return template != null ? template.BoosterId : StartBoosterType.None;
    }

    // бустеры, которые можно предложить перед уровнем: открытые и не обучающие
    public static List<StartBoosterType> GetSuggestAvailableBoosters(GameSession gameSession, bool canShowTutorial)
    {
        return gameSession.GameData.GetAllBoosterTemplates()
            .Where(t => IsBoosterUnlocked(gameSession.PlayerProgress, t, canShowTutorial)
                        && !IsTutorialFree(gameSession, t.BoosterId, canShowTutorial))
            .Select(t => t.BoosterId)
            .ToList();
    }

    // цена выбранных бустеров: ресурс -> количество; обучающий бустер бесплатен, Free тратит transient_ запас
    public static Dictionary<string, int> GetBoostersPrice(GameSession gameSession, List<StartBooster> boosters, bool canShowTutorial)
    {
        var price = new Dictionary<string, int>();
        foreach (var booster in boosters)
        {
            if (IsTutorialFree(gameSession, booster.Type, canShowTutorial)) continue;
            var itemId = gameSession.GameData.GetBoosterTemplate(booster.Type).ItemId;
            if (booster.Free) itemId = ItemsState.TransientPrefix + itemId;
            price.TryGetValue(itemId, out var count);
            price[itemId] = count + 1;
        }
        return price;
    }
}
