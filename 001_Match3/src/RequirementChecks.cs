/*
 * Static requirement checks, each returning Ok when its condition holds and one specific
 * RequirementCheckResult otherwise. The item checks compare the player's item counts against a
 * price. The extra-turn, bomb-tick and booster checks first build that price and then reuse
 * CheckEnoughItems. The tournament checks look up the active tournament by id and answer
 * OfferIsNotActive when none is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;
using Match3;
using Utils;

public static class RequirementChecks
{
  public static RequirementCheckResult CheckEnoughItems(
    PlayerProgress playerProgress,
    Dictionary<string, int> price,
    bool useTransient)
  {
    // Stops at the first item whose count is below its price, and an empty price passes. Example:
    // a price of 10 of an item with 9 owned gives NotEnoughItems.
    using (Dictionary<string, int>.Enumerator enumerator = price.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        KeyValuePair<string, int> current = enumerator.Current;
        if (playerProgress.Items.GetItemCountWithTransient(current.Key, useTransient) < current.Value)
          return RequirementCheckResult.NotEnoughItems;
      }
    }
    return RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CurrentTimeBiggerLastVisitTime(
    PlayerProgress playerProgress,
    long newLastVisitTime)
  {
    // Equal times fail: the new visit time must be strictly later than the stored one.
    return playerProgress.LastVisitActionDate >= newLastVisitTime ? RequirementCheckResult.LastVisitTimeIsBiggerCurrentTime : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult NewVersionIsHigherThanCurrent(
    GameData gameData,
    PlayerProgress playerProgress,
    Version oldV,
    Version newV)
  {
    // Ok when there is no old version, or when the new version is present and strictly higher. Old
    // 1.2 with new 1.3 passes; with new 1.2 or null it fails.
    return oldV != (Version) null && (newV == (Version) null || oldV >= newV) ? RequirementCheckResult.OldVersionIsHigherNewVersion : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckEnoughItemsToBuyExtraTurns(
    GameData gameData,
    PlayerProgress playerProgress,
    int continuedTimes)
  {
    // The price depends on how many times the player already continued, and it is checked with the
    // transient flag set to true.
    Price buyExtraTurnsPrice = PriceHelper.GetBuyExtraTurnsPrice(gameData, continuedTimes);
    PlayerProgress playerProgress1 = playerProgress;
    Dictionary<string, int> dictionary = new Dictionary<string, int>();
    dictionary.Add(buyExtraTurnsPrice.ItemId, buyExtraTurnsPrice.Count);
    Dictionary<string, int> forChecking = dictionary;
    return RequirementChecks.CheckEnoughItems(playerProgress1, forChecking, true);
  }

  public static RequirementCheckResult CheckEnoughItemsToBuyExtraBombTicks(
    GameData gameData,
    PlayerProgress playerProgress)
  {
    Price extraBombTicksPrice = PriceHelper.GetBuyExtraBombTicksPrice(gameData);
    PlayerProgress playerProgress1 = playerProgress;
    Dictionary<string, int> dictionary = new Dictionary<string, int>();
    dictionary.Add(extraBombTicksPrice.ItemId, extraBombTicksPrice.Count);
    Dictionary<string, int> forChecking = dictionary;
    return RequirementChecks.CheckEnoughItems(playerProgress1, forChecking, true);
  }

  public static RequirementCheckResult CheckLifeExists(LivesState livesState)
  {
    return !livesState.HasLives() ? RequirementCheckResult.NotEnoughLivesForStartMatch3 : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckEnoughItemsBooster(
    GameSession gameSession,
    List<StartBooster> selectedBoosters,
    Match3ContextBase match3Context)
  {
    // Level editor runs skip the check. Otherwise the boosters' price, which depends on whether
    // the boosters tutorial can show, is checked with CanUseFreeBoosters as the transient flag.
    return Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR ? RequirementCheckResult.Ok : RequirementChecks.CheckEnoughItems(gameSession.PlayerProgress, StartBoostersInfo.GetBoostersPrice(gameSession, selectedBoosters, match3Context.CanShowBoostersTutorial), match3Context.CanUseFreeBoosters);
  }

  public static RequirementCheckResult NewTimestampIsNewerThanOld(long oldV, long newV)
  {
    // Equal timestamps pass; only a strictly older new timestamp fails.
    return oldV > newV ? RequirementCheckResult.NewTimestampIsOlderThanOldTimestamp : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult InAppProductExists(GameData gameData, string templateId)
  {
    return !gameData.InAppProductExists(templateId) ? RequirementCheckResult.InAppProductDoesntExist : RequirementCheckResult.Ok;
  }

  // a tournament or a story with this id runs for the player
  public static RequirementCheckResult CheckOfferIsActive(PlayerProgress playerProgress, string offerId)
  {
    return playerProgress.TournamentsState.FindActive(offerId) == null && playerProgress.StoriesState.FindActive(offerId) == null ? RequirementCheckResult.OfferIsNotActive : RequirementCheckResult.Ok;
  }

  // the manifest switched the entry off
  public static RequirementCheckResult CheckEntryIsDeactivated(bool isActiveInManifest)
  {
    // Returns Ok only when the entry is inactive, so a true argument is the failing case.
    return isActiveInManifest ? RequirementCheckResult.EntryIsActiveInManifest : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckOfferPackExists(GameData gameData, string offerId)
  {
    return !gameData.HasOfferPackTemplate(offerId) ? RequirementCheckResult.OfferPackDoesntExist : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckOfferPackIsActive(PlayerProgress playerProgress, string offerId)
  {
    OfferStateBase offer = playerProgress.OffersState.GetOfferById(offerId);
    // Fails when no offer with this id is an offer pack, which includes no offer at all, or when
    // the pack reports itself inactive.
    return !(offer is OfferPackDataState) || !offer.IsActive() ? RequirementCheckResult.OfferIsNotActive : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckPlayerProgressIsNew(PlayerProgress playerProgress)
  {
    UnityEngine.Debug.LogError((object) "Not implemented requirement CheckPlayerProgressIsNew");
    return RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckTOIsActive(PlayerProgress playerProgress, string offerId)
  {
    // Scans the active list by id, unlike the other tournament checks, which use FindActive.
    return !Enumerable.Any<TOStateData>((IEnumerable<TOStateData>) playerProgress.TournamentsState.GetActiveList(), (Func<TOStateData, bool>) (a => a.Id == offerId)) ? RequirementCheckResult.OfferIsNotActive : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckTOIsJoined(PlayerProgress playerProgress, string toId)
  {
    TOStateData toStateData = playerProgress.TournamentsState.FindActive(toId);
    if (toStateData == null)
      return RequirementCheckResult.OfferIsNotActive;
    // Joined here means the init reward is taken; CheckTOIsNotJoined gives the opposite answer for
    // the same state.
    return !toStateData.InitRewardTaken ? RequirementCheckResult.TOIsNotJoined : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckTOResultRewardNotTaken(
    PlayerProgress playerProgress,
    string toId)
  {
    TOStateData toStateData = playerProgress.TournamentsState.FindActive(toId);
    if (toStateData == null)
      return RequirementCheckResult.OfferIsNotActive;
    return toStateData.FinishRewardTaken ? RequirementCheckResult.TOFinishRewardAlreadyTaken : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckTOLeaderboardIDNotSet(
    PlayerProgress playerProgress,
    string toId)
  {
    TOStateData toStateData = playerProgress.TournamentsState.FindActive(toId);
    if (toStateData == null)
      return RequirementCheckResult.OfferIsNotActive;
    // Either a positive internal user id or a positive leaderboard id counts as already set.
    return toStateData.InternalUserID > 0 || toStateData.LeaderboardID > 0 ? RequirementCheckResult.TOLeaderBoardIdAlreadySet : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckEnoughScoreForJoiningTO(
    PlayerProgress playerProgress,
    string toId,
    int initRewardScore)
  {
    TOStateData toStateData = playerProgress.TournamentsState.FindActive(toId);
    if (toStateData == null)
      return RequirementCheckResult.OfferIsNotActive;
    // Joining needs a score of at least initRewardScore; an equal score passes.
    return toStateData.Score < initRewardScore ? RequirementCheckResult.TONotEnoughtScoreForJoin : RequirementCheckResult.Ok;
  }

  public static RequirementCheckResult CheckTOIsNotJoined(PlayerProgress playerProgress, string toId)
  {
    TOStateData toStateData = playerProgress.TournamentsState.FindActive(toId);
    if (toStateData == null)
      return RequirementCheckResult.OfferIsNotActive;
    return !toStateData.InitRewardTaken ? RequirementCheckResult.Ok : RequirementCheckResult.TOIsAlreadyJoined;
  }
}
