/*
 * Fetches server-granted charges for the current player, turns them into in-game rewards, and
 * tells the server which ones have been used. LoadCharges requests a signed, Base64-encoded JSON
 * list, and ChargesLoaded checks the signature, stores the list and notifies static listeners.
 * ClaimCharges sums the unclaimed charges into rewards or level changes, records their ids in
 * PlayerProgress.ProcessedCharges and saves. Discharge then reports those ids, and the server's
 * reply clears them again. ProcessedCharges ties these steps together: a charge whose id is in it
 * is left out of later claims.
 */
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Weldavo.Core.Extensions;
using LoadableContent.Story;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UI.Stories;
using UnityEngine;
using UnityEngine.Networking;

public class Charger
{
    /// <summary>
    /// Kept out of Newtonsoft JSON serialization; the progress object comes from the constructor
    /// and holds the ProcessedCharges list that the claim and discharge steps read and write.
    /// </summary>
    [JsonIgnore]
    readonly PlayerProgress _playerProgress;

    public Charger(PlayerProgress playerProgress)
    {
        _playerProgress = playerProgress;
    }

    /// <summary>
    /// Last list accepted from the server. It is null until a load succeeds and is left unchanged
    /// when a response is empty or fails verification; discharge replies remove entries from it.
    /// </summary>
    private ChargesContainer charges;

    /// <summary>
    /// Shared by all instances. It starts as an empty delegate, so GetInvocationList has something
    /// to iterate, and it is raised when a load ends: on a failed request, an empty reply, a
    /// rejected payload, or after parsing.
    /// </summary>
    private static Action _loadFinishedAction = () => { };

    public static void AddLoadFinishedListener(Action listener)
    {
        _loadFinishedAction += listener;
    }

    public static void RemoveLoadFinishedListener(Action listener)
    {
        // The listener is removed only if an equal delegate is found in the invocation list.
        bool isSubscribed = false;
        foreach (Action action in _loadFinishedAction.GetInvocationList())
        {
            if (listener == action)
            {
                isSubscribed = true;
                break;
            }
        }
        if (isSubscribed)
        {
            _loadFinishedAction -= listener;
        }
    }

    public void LoadCharges()
    {
        Debug.Log("UserID: " + _playerProgress.UserID);
        // The player's UserID is sent as vendorID; the reply goes to ChargesLoaded, and a request
        // error goes to ChargesLoadFailed.
        var url = string.Concat(GameServer.Config.ChargerURL, "/charger?method=get&vendorID=", _playerProgress.UserID);
        // Started through UniRx's main-thread dispatcher, because Charger is not a MonoBehaviour
        // and cannot start coroutines itself.
        UniRx.MainThreadDispatcher.StartCoroutine(MakeCall(url, ChargesLoaded, ChargesLoadFailed));
    }

    /// <summary>
    /// True when at least one loaded charge has an id not yet in ProcessedCharges.
    /// </summary>
    public bool HaveCharges()
    {
        var actualCharges = GetActualCharges();
        return actualCharges.Count > 0;
    }

    /// <summary>
    /// The error text is ignored. Listeners only learn that loading ended, and any earlier charges
    /// stay in place.
    /// </summary>
    void ChargesLoadFailed(string str)
    {
        _loadFinishedAction.CallSafe();
    }

    void ChargesLoaded(string str)
    {
        // Pending processed ids are reported before the new response is handled, so the server can
        // clear them whatever this response holds.
        Discharge();
        if (string.IsNullOrEmpty(str))
        {
            _loadFinishedAction.CallSafe();
            return;
        }
        EncodedChargesContainer encoded = JsonHelper.Deserialize<EncodedChargesContainer>(str);
        // Rejects a missing envelope, empty data or a failed signature; the previous charges field
        // is kept in each case.
        if (encoded == null || string.IsNullOrEmpty(encoded.data) || !Verify(encoded))
        {
            _loadFinishedAction.CallSafe();
            return;
        }
        // data holds Base64 of UTF-8 JSON for a ChargesContainer, and it replaces the stored list
        // only after Verify passed.
        string decoded = Encoding.UTF8.GetString(Convert.FromBase64String(encoded.data));
        charges = JsonHelper.Deserialize<ChargesContainer>(decoded);
        _loadFinishedAction.CallSafe();
    }

    public IEnumerator MakeCall(string url, Action<string> success, Action<string> fail)
    {
        // Waits one frame before building the request, so nothing runs synchronously inside the
        // caller's StartCoroutine.
        yield return null;
        var downloadHandler = new DownloadHandlerBuffer();
        UploadHandlerRaw uploader = null;
        uploader = new UploadHandlerRaw(null);
        UnityWebRequest req = new UnityWebRequest(url, "GET", downloadHandler, uploader);
        // Suspends until the request completes. A non-empty error goes to fail with the URL, error
        // and response body; otherwise the body text goes to success.
        yield return req.Send();
        if (!string.IsNullOrEmpty(req.error))
        {
            fail.CallSafe(url + " error: " + req.error + ", " + req.downloadHandler.text);
        }
        else
        {
            success.CallSafe(req.downloadHandler.text);
        }
    }

    /// <summary>
    /// Server envelope: data is the Base64 payload and sign is the short signature checked by
    /// Verify.
    /// </summary>
    public class EncodedChargesContainer
    {
        public string data;
        public string sign;
    }

    /// <summary>
    /// Totals across charges. Counts are summed, while GetLevel and GetStoryLevel take the highest
    /// value; Max needs at least one charge, and ClaimCharges only calls these after checking the
    /// list is non-empty.
    /// </summary>
    public class ChargesContainer : List<Charge>
    {
        public int GetRubiesCount()
        {
            return this.Sum(a => a.GetRubiesCount());
        }

        public int GetSpoonsCount()
        {
            return this.Sum(a => a.GetSpoonsCount());
        }

        public int GetLivesCount()
        {
            return this.Sum(a => a.GetLivesCount());
        }

        public int GetUnlimLivesSeconds()
        {
            return this.Sum(a => a.GetUnlimLivesSeconds());
        }

        public int GetLevel()
        {
            return this.Select(a => a.GetLevel()).Max();
        }

        public int GetStoryLevel()
        {
            return this.Select(a => a.GetStoryLevel()).Max();
        }

        public int GetBombAndCrossCount()
        {
            return this.Sum(a => a.GetBombAndCrossCount());
        }

        public int GetRainbowCount()
        {
            return this.Sum(a => a.GetRainbowCount());
        }

        public int GetRainbowAndBlastCount()
        {
            return this.Sum(a => a.GetRainbowAndBlastCount());
        }
    }

    /// <summary>
    /// One grant from the server; its id is what ProcessedCharges and the discharge call track.
    /// </summary>
    public class Charge
    {
        public string id;
        public string userID;
        public List<Consumable> consumables;
        public DateTime charged;
        public DateTime discharged;

        public int GetRubiesCount()
        {
            if (consumables == null)
            {
                return 0;
            }
            return consumables
                .Sum(a => a.GetRubiesCount());
        }

        public int GetSpoonsCount()
        {
            if (consumables == null)
            {
                return 0;
            }
            return consumables
                .Sum(a => a.GetSpoonsCount());
        }

        public int GetLivesCount()
        {
            if (consumables == null)
            {
                return 0;
            }
            return consumables
                .Sum(a => a.GetLivesCount());
        }

        public int GetUnlimLivesSeconds()
        {
            if (consumables == null)
            {
                return 0;
            }
            return consumables
                .Sum(a => a.GetUnlimLivesSeconds());
        }

        /// <summary>
        /// Returns -1 when there are no consumables, otherwise the highest per-consumable level,
        /// where non-level entries give -1. Example: level 12 and ruby 5 give max(12, -1) = 12,
        /// while a lone ruby gives -1, meaning no level change.
        /// </summary>
        public int GetLevel()
        {
            if (consumables == null || consumables.Count == 0)
            {
                return -1;
            }
            return consumables
                .Select(a => a.GetLevel())
                .Max();
        }

        public int GetStoryLevel()
        {
            if (consumables == null || consumables.Count == 0)
            {
                return -1;
            }
            return consumables
                .Select(a => a.GetStoryLevel())
                .Max();
        }

        public int GetBombAndCrossCount()
        {
            if (consumables == null)
            {
                return 0;
            }
            return consumables
                .Sum(a => a.GetBombAndCross());
        }

        public int GetRainbowCount()
        {
            if (consumables == null)
            {
                return 0;
            }
            return consumables
                .Sum(a => a.GetRainbow());
        }

        public int GetRainbowAndBlastCount()
        {
            if (consumables == null)
            {
                return 0;
            }
            return consumables
                .Sum(a => a.GetRainbowAndBlast());
        }
    }

    /// <summary>
    /// A single item. Each getter returns value only when id matches its key, else 0 for counts or
    /// -1 for levels, so summing or taking the max over a list picks out one kind.
    /// </summary>
    public class Consumable
    {
        public string id;
        public int value;

        public int GetRubiesCount()
        {
            if (id == "ruby")
            {
                return value;
            }
            return 0;
        }

        public int GetSpoonsCount()
        {
            if (id == "hummer")
            {
                return value;
            }
            return 0;
        }

        public int GetLivesCount()
        {
            if (id == "live")
            {
                return value;
            }
            return 0;
        }

        public int GetUnlimLivesSeconds()
        {
            if (id == "ulive")
            {
                return value;
            }
            return 0;
        }

        public int GetLevel()
        {
            if (id == "level")
            {
                return value;
            }
            return -1;
        }

        public int GetStoryLevel()
        {
            if (id == "level_story")
            {
                return value;
            }
            return -1;
        }

        public int GetBombAndCross()
        {
            // Compares against the lowercase enum name, so this matches id "bombandcross"; the
            // reward built from it in ClaimCharges uses the item name "bombAndCross".
            if (id == StartBoosterType.BombAndCross.ToString().ToLower())
            {
                return value;
            }
            return 0;
        }

        public int GetRainbow()
        {
            if (id == StartBoosterType.Rainbow.ToString().ToLower())
            {
                return value;
            }
            return 0;
        }

        public int GetRainbowAndBlast()
        {
            if (id == StartBoosterType.RainbowAndBlast.ToString().ToLower())
            {
                return value;
            }
            return 0;
        }
    }

    /// <summary>
    /// An empty sign fails at once. Otherwise the sign must be its own first character followed by
    /// four characters taken from index 3 of GetMD5OfString over that character plus data; e.g. a
    /// sign starting with "k" must equal "k" plus characters 3 to 6 of GetMD5OfString("k" + data).
    /// </summary>
    private bool Verify(EncodedChargesContainer data)
    {
        var sign = data.sign;
        if (string.IsNullOrEmpty(sign))
        {
            return false;
        }
        var secret = sign.Substring(0, 1);
        var md5 = secret + CommonUtils.GetMD5OfString(secret + data.data).Substring(3, 4);
        return sign == md5;
    }

    private void Discharge()
    {
        // Nothing is sent when no charge is waiting for a confirmed discharge.
        if (_playerProgress.ProcessedCharges == null || _playerProgress.ProcessedCharges.Count == 0)
        {
            return;
        }
        // Ids are joined with commas, e.g. ["a", "b"] becomes "a,b". Failures are only logged, so
        // the ids stay in ProcessedCharges and are sent again on the next Discharge.
        string str = string.Join(",", _playerProgress.ProcessedCharges);
        var url = string.Concat(GameServer.Config.ChargerURL, "/charger?method=discharge&charges=", str);
        UniRx.MainThreadDispatcher.StartCoroutine(MakeCall(url, OnDischargeSuccess, Debug.LogError));
    }

    private void OnDischargeSuccess(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        // The reply lists confirmed ids separated by commas. Each is dropped from ProcessedCharges
        // and from the loaded charges; empty entries, as in "a,,b", are skipped.
        str.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(curId =>
        {
            RemoveProcessedCharge(curId);
            if (charges != null)
            {
                charges.RemoveAll(a => a.id == curId);
            }
        });
        // Saved so the shortened ProcessedCharges list persists.
        _playerProgress.SavePlayerProgress(false);
    }

    /// <summary>
    /// Builds a new container on each call, so callers can change it without touching the stored
    /// list; it is empty before the first load.
    /// </summary>
    public ChargesContainer GetActualCharges()
    {
        var actualCharges = new ChargesContainer();
        if (charges != null)
        {
            actualCharges.AddRange(charges.Where(a => !IsChargeProcessed(a)));
        }
        return actualCharges;
    }

    private bool IsChargeProcessed(Charge charge)
    {
        return _playerProgress.ProcessedCharges != null
            && _playerProgress.ProcessedCharges.Contains(charge.id);
    }

    /// <summary>
    /// Ignores ids already recorded and creates the list on first use.
    /// </summary>
    private void AddProcessedCharge(Charge charge)
    {
        if (IsChargeProcessed(charge))
        {
            return;
        }
        if (_playerProgress.ProcessedCharges == null)
        {
            _playerProgress.ProcessedCharges = new List<string>();
        }
        _playerProgress.ProcessedCharges.Add(charge.id);
    }

    private void RemoveProcessedCharge(string chargeId)
    {
        if (_playerProgress.ProcessedCharges == null)
        {
            return;
        }
        _playerProgress.ProcessedCharges.Remove(chargeId);
    }

    public void ClaimCharges(GameSession gameSession)
    {
        // Totals are taken once over all unclaimed charges, so two charges of 5 rubies each give a
        // single ruby reward of 10.
        var actualCharges = GetActualCharges();
        if (actualCharges.Count == 0)
        {
            return;
        }
        var rewards = new List<Reward>();
        var mustReloadTownScene = false;

        var rubiesCount = actualCharges.GetRubiesCount();
        var spoonsCount = actualCharges.GetSpoonsCount();
        var livesCount = actualCharges.GetLivesCount();
        var unlimLivesSeconds = actualCharges.GetUnlimLivesSeconds();
        var level = actualCharges.GetLevel();
        var storyLevel = actualCharges.GetStoryLevel();
        var bombAndCrossCount = actualCharges.GetBombAndCrossCount();
        var rainbowCount = actualCharges.GetRainbowCount();
        var rainbowAndBlastCount = actualCharges.GetRainbowAndBlastCount();

        if (rubiesCount > 0)
        {
            rewards.Add(new Reward(RewardType.Item, "ruby", rubiesCount));
        }
        if (spoonsCount > 0)
        {
            // The "hummer" consumable becomes the "trickHummer" item.
            rewards.Add(new Reward(RewardType.Item, "trickHummer", spoonsCount));
        }
        if (livesCount > 0)
        {
            rewards.Add(new Reward(RewardType.Life, "", livesCount));
        }
        if (unlimLivesSeconds > 0)
        {
            rewards.Add(new Reward(RewardType.InfiniteLives, "", unlimLivesSeconds));
        }
        // Level and story changes are applied directly rather than as rewards, and each requires a
        // town scene reload.
        if (level >= 0)
        {
            _playerProgress.SetCurrentLevel(level);
            mustReloadTownScene = true;
        }
        if (storyLevel >= 0)
        {
            var activeStory = gameSession.ContentManager.GetModel<StoryModel>();
            if (activeStory != null)
            {
                activeStory.StoryData.levelsComplete = storyLevel;
                activeStory.CompleteTutorialAndSave();
                activeStory.CompleteSceneTutorialAndSave();

                StoryConfig config = activeStory.GetConfig();
                // rewardsCount becomes the number of map items plus map rewards at or below the
                // completed level. E.g. items at levels 1, 3 and 5 and a reward at 2, with
                // storyLevel 3, give 2 + 1 = 3.
                int itemsPassed = config.AllItems().Count(mapItem => mapItem.Level <= activeStory.StoryData.levelsComplete);
                int rewardsPassed = config.AllRewards().Count(mapItem => mapItem.Level <= activeStory.StoryData.levelsComplete);
                int countPath = itemsPassed + rewardsPassed;
                activeStory.StoryData.rewardsCount = countPath;
                mustReloadTownScene = true;
            }
        }
        if (bombAndCrossCount > 0)
        {
            rewards.Add(new Reward(RewardType.Item, "bombAndCross", bombAndCrossCount));
        }
        if (rainbowCount > 0)
        {
            rewards.Add(new Reward(RewardType.Item, "rainbow", rainbowCount));
        }
        if (rainbowAndBlastCount > 0)
        {
            rewards.Add(new Reward(RewardType.Item, "rainbowAndBlast", rainbowAndBlastCount));
        }

        // Ids are recorded before the save below, so saved progress already excludes these charges
        // from later claims, even if the discharge request fails.
        foreach (var charge in actualCharges)
        {
            AddProcessedCharge(charge);
        }
        // Called even with an empty reward list; the save that follows runs only when something
        // changed.
        RewardHelper.ApplyRewards(_playerProgress, gameSession, rewards, 0, "charge");
        if (rewards.Count > 0 || mustReloadTownScene)
        {
            _playerProgress.SavePlayerProgress(false);
        }
        // Reports the ids just recorded; the confirmation removes them again through
        // OnDischargeSuccess.
        Discharge();
        if (mustReloadTownScene)
        {
            ReloadTownScene(gameSession);
        }
    }

    /// <summary>
    /// Switches the FSM to a loader state for "TownScene" with a new TownSupreme; ClaimCharges
    /// calls it last, after progress has been saved.
    /// </summary>
    protected void ReloadTownScene(GameSession gameSession)
    {
        gameSession.FSM.SetState(new LevelLoaderState(gameSession, new TownSupreme(gameSession), "TownScene", false, true));
    }
}
