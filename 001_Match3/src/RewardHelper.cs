using System.Collections.Generic;
using UnityEngine;
using Utils;
using Utils.LocaleData;
using Welrafen.MCMU.GD;

// выдача наград игроку и их описание для окон
public static class RewardHelper
{
    public enum RewardDescriptionType
    {
        SHORT,
        LONG
    }

    private const float DefaultUnitSize = 40f;

    public static void ApplyReward(PlayerProgress playerProgress, StateAdapter state, Reward reward, int price = 0, string source = null)
    {
        ApplyReward(playerProgress, state != null ? state.LivesState : playerProgress.LivesState, reward, false, source);
        Debug.Log($"Reward applied: {reward.Serialize()}, price {price}, source {source}");
    }

    public static void ApplyReward(PlayerProgress playerProgress, GameSession gameSession, Reward reward, int price = 0, string source = null)
    {
        ApplyReward(playerProgress, gameSession.GetState(), reward, price, source);
    }

    public static void ApplyReward(PlayerProgress playerProgress, GameData gameData, Reward reward, bool isFree = false, bool save = false, string source = null)
    {
        ApplyReward(playerProgress, playerProgress.LivesState, reward, isFree, source);
        if (save)
            playerProgress.SavePlayerProgress();
    }

    public static void ApplyRewards(PlayerProgress playerProgress, StateAdapter state, IEnumerable<Reward> rewards, int price = 0, string source = null)
    {
        foreach (var reward in rewards)
            ApplyReward(playerProgress, state, reward, price, source);
    }

    public static void ApplyRewards(PlayerProgress playerProgress, GameSession gameSession, IEnumerable<Reward> rewards, int price = 0, string source = null)
    {
        ApplyRewards(playerProgress, gameSession.GetState(), rewards, price, source);
    }

    public static void ApplyRewards(PlayerProgress playerProgress, GameData gameData, IEnumerable<Reward> rewards, bool isFree = false, bool save = false, string source = null)
    {
        foreach (var reward in rewards)
            ApplyReward(playerProgress, gameData, reward, isFree, false, source);
        if (save)
            playerProgress.SavePlayerProgress();
    }

    private static void ApplyReward(PlayerProgress playerProgress, LivesState livesState, Reward reward, bool isFree, string source)
    {
        switch (reward.Type)
        {
            case RewardType.Item:
            case RewardType.PuzzleBox:
            case RewardType.ExpeditionItem:
                if (isFree)
                    playerProgress.Items.SetDelta(reward.Id, 0, reward.Count, source);
                else
                    playerProgress.Items.SetDelta(reward.Id, reward.Count, 0, source);
                break;
            case RewardType.InfiniteItem:
                playerProgress.Items.AddInfinite(reward.Id, reward.Count, source);
                break;
            case RewardType.Life:
                if (reward.Count >= 0)
                    livesState.Add(reward.Count);
                else
                    livesState.Remove(-reward.Count);
                break;
            case RewardType.InfiniteLives:
                livesState.AddInfinite(reward.Count);
                break;
            case RewardType.Premium:
                playerProgress.PremiumState.SetActive(true);
                break;
            default:
                Debug.LogError("Unknown reward: " + reward.Serialize());
                break;
        }
    }

    public static RewardDescription GetRewardDescription(Reward reward, RewardDescriptionType type = RewardDescriptionType.SHORT, float padding = DefaultUnitSize)
    {
        bool isInfinite = reward.Type == RewardType.InfiniteLives || reward.Type == RewardType.InfiniteItem;
        UILocalizedTextData count;
        if (isInfinite)
        {
            count = type == RewardDescriptionType.SHORT
                ? TimeHelper.SecondsToDurationRewardShort(reward.Count, padding)
                : TimeHelper.SecondsToDurationRewardLong(reward.Count);
        }
        else
        {
            count = new UILocalizedTextData(new ConstTextData(type == RewardDescriptionType.SHORT ? "x" + reward.Count : reward.Count.ToString()));
        }

        return new RewardDescription(reward.Id, reward.Type, GetName(reward), GetIcon(reward), count, isInfinite);
    }

    public static RewardDescription GetRewardDescription(GameData gameData, Reward reward, RewardDescriptionType type = RewardDescriptionType.SHORT, float padding = DefaultUnitSize)
    {
        return GetRewardDescription(reward, type, padding);
    }

    private static string GetName(Reward reward)
    {
        switch (reward.Type)
        {
            case RewardType.Life:
            case RewardType.InfiniteLives:
                return "lives";
            case RewardType.Premium:
                return "premium";
            default:
                return reward.Id;
        }
    }

    private static string GetIcon(Reward reward)
    {
        switch (reward.Type)
        {
            case RewardType.Life:
                return "lives";
            case RewardType.InfiniteLives:
                return "infinity_lives";
            case RewardType.InfiniteItem:
                return "infinity_" + reward.Id;
            case RewardType.Premium:
                return "premium";
            default:
                return reward.Id;
        }
    }
}
