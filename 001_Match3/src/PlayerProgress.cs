/*
 * Holds a player's saved game state: currency and items, lives, level and world progress, A/B test
 * assignments and the per-event state records, all serialized into one encrypted JSON file. A new
 * player is built by the two-argument constructor. A loaded player comes from Deserialize followed
 * by OnPostDeserialize. Init must then supply the game session before level changes or A/B test
 * processing, because those methods read level counts and test configs from it. SetCurrentLevel
 * and CompleteCurrentLevel rewrite the Match3 progress counters and save at once.
 * RechargeableValue computes a regenerating amount from stored end timestamps rather than from a
 * stored count.
 */
using Weldavo.Core.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using AirBalloon;
using Weldavo.Core.Singleton;
using Weldavo.SDK.Utils;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using Welrafen.MCMU.PP;
using Welrafen.MCMU.Utils;
using Welrafen.Helpers;
using Welrafen.Helpers.JSON;
using UnityEngine;
using LoadableContent.Confectum;
using ConvertingOffer;
using LoadableContent.Cryptex;
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.Expeditions;
using LoadableContent.Tournament;
using Helpers.Log;
using LoadableContent.Puzzle.Logic;
using LoadableContent.Puzzle.Logic.PlayerProgress;
using LoadableContent.Story;
using LoadableContent.Story.PlayerProgress;
using LoadableContent.MagicPouch;
using LoadableContent.RegularOffer;
using Newtonsoft.Json;
using Town.Management;
using Utils;
using UnityEngine.Serialization;

[Serializable]
public class PlayerProgress
{
    public readonly string UserID;
    public long SaveID = 0;

    [SerializeField] private long _regDateSeconds;
    /// <summary>
    /// Wraps the serialized seconds field so that OnPostDeserialize can backfill it directly when a
    /// loaded save has zero.
    /// </summary>
    public long RegDate {get=>_regDateSeconds;private set=>_regDateSeconds = value;}

    [Obsolete("Use Match3ProgressState.currentLevelIndex instead")]
    public int currentLevelIndex = 0;

    public string facebookID = "";

    public bool hasFirstPayment;

    /// <summary>
    /// Starts at -1, so a fresh player holds a value no real version index would match.
    /// </summary>
    public int levelUnlockedVersion = -1;

    // Инициализированная версия игры и версия на которой игрок играет сейчас
    [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))] // version type is not serializable, so make a converter
    public readonly Version InitVersion;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))] // version type is not serializable, so make a converter
    public Version CurrentClientVersion;

    public long TimeInGame;
    public long Timelapse;
    public long LastVisitActionDate;

    public long CurrentGameDataVersion;

    public readonly ItemsState Items;
    public readonly LivesState LivesState;
    public readonly ProfileState Profile;
    public readonly SettingsState SettingsState;
    public Dictionary<string, PurchaseInfoBase> lastPurchaseInfos = new Dictionary<string, PurchaseInfoBase>();
    public readonly GDPRState GdprState;
    public readonly TownTutorialState TownTutorialState;
    public readonly TownDialoguesState TownDialoguesState;
    public readonly ComicsState ComicsState;
    public readonly RateAppState RateAppState;
    public readonly StartBoosterSuggest StartBoosterSuggest;
    public readonly FortuneWheelState FortuneWheelState;
    public readonly PaymentsState PaymentsState;
    public readonly NotificationsState NotificationsState;
    public readonly OffersState OffersState;
    public readonly StandardOffersState StandardOffersState;
    public readonly Match3Statistics Match3Statistics;
    public List<StoriesSyncModel> unsyncedStories;
    private PremiumState premiumState;
    public PremiumState PremiumState => premiumState;
    private StoriesState storiesState;
    public StoriesState StoriesState => storiesState;
    public CryptexState CryptexState;
    public MagicPouchState MagicPouch;
    public ConfectumState Confectum;
    public PuzzleState PuzzleState;
    public RegularOfferState RegularOffer;

    public Match3ProgressState Match3ProgressState;

    public ExpeditionState ExpeditionState;

    /// <summary>
    /// Only a setter is exposed, so outside code can install the callback but cannot read or invoke
    /// it.
    /// </summary>
    private Action<string, int, string, string> _abTestEvent;

    public Action<string, int, string, string> ABTestEvent
    {
        set => _abTestEvent = value;
    }

    [JsonIgnore]
    public readonly Charger Charger;
    

    // Game session state
    [JsonIgnore]
    private GameSession gameSession;

    public List<string> ProcessedCharges;

    public List<PlayersAbTest> runningABTests = new List<PlayersAbTest>();
    public List<PlayersAbTest> endedABTests = new List<PlayersAbTest>();

    public int difficultyPoint;
    public int lastStoryLevelFailCount;
    public int inactivityBoostUsedCount;
    public int storyLevelMovesAdjustment;

    /// <summary>
    /// Public mutable counters are serialized along with the rest of the object by
    /// SavePlayerProgress.
    /// </summary>
    public int statsEventsOrderCounter;

    public int syncIndex;
    public long levelStartedTime;
    public bool levelPaymentsStarted;
    public Language Language;

    public string gaid;
    public string idfa;
    public bool showLocalNotificationsConditionsReached;
    public int League;
    
    

    public readonly TournamentsState TournamentsState;
    public readonly ConvertingOfferState ConvertingOfferState;
    public bool startBoostersStartAmountAdded;
    public StartBoostersState StartBoostersState;
    public readonly AirBalloonState AirBalloonState;
    public readonly Match3HelpState Match3HelpState;
    public AdsState AdsState;

    public bool AndroidExternalStoragePermissionRequestShowed;

    /// <summary>
    /// Creates every sub-state, so none of them is null on a bare instance. The two-argument
    /// constructor chains here before applying new-player values.
    /// </summary>
    public PlayerProgress()
    {
        Profile = new ProfileState();
        ComicsState = new ComicsState();
        GdprState = new GDPRState();
        RateAppState = new RateAppState();
        TownTutorialState = new TownTutorialState();
        TownDialoguesState = new TownDialoguesState();
        StartBoostersState = new StartBoostersState();
        StartBoosterSuggest = new StartBoosterSuggest();
        FortuneWheelState = new FortuneWheelState("Tutorial");
        // Receives this instance, so the charger works against the same progress object it belongs
        // to.
        Charger = new Charger(this);
        TournamentsState = new TournamentsState();
        PaymentsState = new PaymentsState();
        ConvertingOfferState = new ConvertingOfferState();
        AirBalloonState = new AirBalloonState();
        premiumState = new PremiumState();
        NotificationsState = new NotificationsState();
        OffersState = new OffersState();
        StandardOffersState = new StandardOffersState();
        Match3Statistics = new Match3Statistics();
        Match3HelpState = new Match3HelpState();
        LivesState = new LivesState();
        Items = new ItemsState();
        storiesState = new StoriesState();

        CryptexState = new CryptexState();
        MagicPouch = new MagicPouchState();
        Confectum = new ConfectumState();
        PuzzleState = new PuzzleState();
        RegularOffer = new RegularOfferState();
        ExpeditionState = new ExpeditionState();

        AdsState = new AdsState();

        SettingsState = new SettingsState();
        
        Match3ProgressState = new Match3ProgressState();
    }

    /// <summary>
    /// Sets up a brand-new player. When gameData is null, the starting ruby and hammer grants are
    /// skipped, but versions, registration time and language are still set.
    /// </summary>
    public PlayerProgress(string id, GameData gameData) : this()
    {
        UserID = id;
        if (gameData != null)
        {
            Items.SetDelta(Constants.Items.Ruby, gameData.GetGameSetting(GameSettingId.InitialRubyCount).GetInt(), 0, "initial");
            Items.SetDelta("trickHummer", gameData.GetGameSetting(GameSettingId.InitialTrickHummerCount).GetInt(), 0, "initial");
        }
        // InitVersion is readonly and only assigned here, so it keeps the version the player first
        // registered on, while CurrentClientVersion can be updated later.
        InitVersion = Constants.ClientVersion;
        CurrentClientVersion = Constants.ClientVersion;
        RegDate = TimeMachine.NowUnixSeconds(true);
        Language = LanguageUtils.GetSystemLanguage();
        LivesState.Type = "Default";
    }

    public void Init(GameSession gameSession)
    {
        this.gameSession = gameSession;
    }


    /// <summary>
    /// These Init* methods replace one sub-state with a fresh empty instance, discarding whatever
    /// it held.
    /// </summary>
    public void InitPremiumState()
    {
        premiumState = new PremiumState();
    }

    public void InitStoryState()
    {
        storiesState = new StoriesState();
    }

    public void InitMatch3ProgressState()
    {
        Match3ProgressState = new Match3ProgressState();
    }

    public void InitABTestsState()
    {
        runningABTests = new List<PlayersAbTest>();
        endedABTests = new List<PlayersAbTest>();
    }

    /// <summary>
    /// Serializes the whole object as indented JSON, encrypts the text, and writes it under the
    /// persistent data path. The restore flag selects a separate file name, so a restore copy never
    /// overwrites the main save.
    /// </summary>
    public void SavePlayerProgress(bool restore = false)
    {
        string filePath = Path.Combine(Constants.PersistentDataPath,
            restore ? "PlayerProgressRestore" : "PlayerProgress");
        string text = JsonHelper.SerializeToString(this, Formatting.Indented).Encrypt();
        FileStorageUtils.SaveTextFile(filePath, text);
    }

    /// <summary>
    /// Expects text that is already decrypted. Callers must undo the Encrypt step from
    /// SavePlayerProgress first.
    /// </summary>
    public static PlayerProgress Deserialize(string decrypted)
    {
        return JsonHelper.Deserialize<PlayerProgress>(decrypted);
    }

    /// <summary>
    /// Call after Deserialize: the lives type is forced back to its default, and saves with no
    /// registration time get the current time.
    /// </summary>
    public void OnPostDeserialize()
    {
        LivesState.Type = "Default";
        if (_regDateSeconds == 0)
        {
            _regDateSeconds = TimeMachine.NowUnixSeconds(true);
        }
    }

    /// <summary>
    /// Grants each of the three start boosters at most once. A null gd skips all of them, and they
    /// can be granted on a later call.
    /// </summary>
    public void InitStartBoosters(GameData gd, bool orGreater)
    {
        if (gd == null)
        {
            return;
        }

        InitStartBooster(StartBoosterType.BombAndCross, gd, orGreater);
        InitStartBooster(StartBoosterType.Rainbow, gd, orGreater);
        InitStartBooster(StartBoosterType.RainbowAndBlast, gd, orGreater);
    }

    /// <summary>
    /// Example with RequiresLevel 10: at level 9 nothing happens; at level 10 it is granted either
    /// way; at level 12 it is granted only when orGreater is true. Once added to
    /// StartBoostersState, the booster is never granted again.
    /// </summary>
    private void InitStartBooster(StartBoosterType booster, GameData gd, bool orGreater)
    {
        // booster already initialized
        if (StartBoostersState.Contains(booster))
        {
            return;
        }

        var boosterTemplate = gd.GetBoosterTemplate(booster);
        if (Match3ProgressState.currentLevelIndex < boosterTemplate.RequiresLevel)
        {
            return;
        }

        if (orGreater || Match3ProgressState.currentLevelIndex == boosterTemplate.RequiresLevel)
        {
            Debug.Log($"add start booster {booster}".Colorize(Color.green));
            // set start amount here
            Items.SetDelta(boosterTemplate.ItemId, boosterTemplate.StartAmount, 0, "initial");
            StartBoostersState.Add(booster);
        }
    }

    /// <summary>
    /// Static, so it notifies every listener of onStateChanged regardless of which progress
    /// instance changed.
    /// </summary>
    public static void StateChanged()
    {
        onStateChanged?.CallSafe();

    }

    public void OnSyncedWithServer()
    {
        Debug.Log($"PlayerProgress synced with server");
    }

    /// <summary>
    /// Derives every saga, loop and world counter from one absolute level index, then saves.
    /// Example with 100 saga levels and 20 loop levels, index 145: saga index clamps to 100, 45
    /// levels past the saga gives loop 45/20+1 = 3 and loop level 45%20 = 5. Past the saga,
    /// loopCount must be nonzero.
    /// </summary>
    public void SetCurrentLevel(int levelIndex)
    {
        int levelsCount = gameSession.Match3LevelsProvider.GetLevelsCount();
        int loopCount = gameSession.Match3LevelsProvider.GetLoopLevelsCount();

        Match3ProgressState.currentLevelIndex = levelIndex;
        Match3ProgressState.currentSagaLevelIndex = Mathf.Clamp(levelIndex, 0, levelsCount);

        int absLoopLevelIndex = levelIndex - levelsCount;
        // Below the saga length, the loop counters keep their previous values.
        if (absLoopLevelIndex >= 0) // Loop index out of bound
        {
            Match3ProgressState.currentLoopIndex = (absLoopLevelIndex / loopCount) + 1; // Loop has index 0
            Match3ProgressState.currentLoopLevelIndex = absLoopLevelIndex % loopCount; // Loop levels starts from 0
        }

        int worldIndex = SOSingleton<WorldsMapping>.Instance.GetWorldNumberFromLevelIndex(levelIndex);
        // Example with 10 worlds and world number 12: the saga world clamps to 10, it is 2 worlds
        // into the loop, and the loop world becomes 2 modulo the loop length, refreshed just
        // before.
        Match3ProgressState.inWorldLoop = false; // Always start with false
        Match3ProgressState.curSagaWorldIndex = Mathf.Clamp(worldIndex, 0, SOSingleton<WorldsMapping>.Instance.Worlds.Count);
        int worldAbsLoopIndex = worldIndex - SOSingleton<WorldsMapping>.Instance.Worlds.Count;
        if (worldAbsLoopIndex >= 0)
        {
            Match3ProgressState.inWorldLoop = true;
            Match3ProgressState.UpdateWorldsLoopLength();
            Match3ProgressState.curLoopWorldIndex = worldAbsLoopIndex % Match3ProgressState.currentWorldsLoopLength;
        }

        // At exactly the first loop world, the offset is 0, so the previous world is still taken
        // from the saga index, giving the last saga world, Count-1.
        if (worldAbsLoopIndex <= 0)
            Match3ProgressState.prevWorldIndex = Match3ProgressState.curSagaWorldIndex - 1;
        else
            Match3ProgressState.prevWorldIndex = Match3ProgressState.curLoopWorldIndex - 1;
        SavePlayerProgress();
    }

    /// <summary>
    /// Advances one level incrementally rather than recomputing like SetCurrentLevel. It moves the
    /// saga index until it reaches the level count, then the loop level, then the loop number, and
    /// saves afterwards.
    /// </summary>
    public void CompleteCurrentLevel()
    {
        int levelsCount = gameSession.Match3LevelsProvider.GetLevelsCount();
        int loopCount = gameSession.Match3LevelsProvider.GetLoopLevelsCount();

        Match3ProgressState.currentLevelIndex += 1;
        if (Match3ProgressState.currentSagaLevelIndex < levelsCount)
        {
            Match3ProgressState.currentSagaLevelIndex += 1;

            // Reaching the last saga level moves the loop number from 0 to 1, so it agrees with
            // SetCurrentLevel, which numbers loops from 1.
            if (Match3ProgressState.currentSagaLevelIndex == levelsCount && Match3ProgressState.currentLoopIndex == 0) // Last saga level and no loop completed
            {
                Match3ProgressState.currentLoopIndex = 1; // Mark it to loop index
            }
        }
        else if (Match3ProgressState.currentLoopLevelIndex < loopCount - 1)
        {
            Match3ProgressState.currentLoopLevelIndex += 1; // Is in loop
        }
        else
        {
            // Example with 20 loop levels: finishing loop level 19 wraps to 0 and raises the loop
            // number, for instance from 2 to 3.
            Match3ProgressState.currentLoopLevelIndex = 0; // Start new loop
            Match3ProgressState.currentLoopIndex += 1;
        }

        // World counters move only when the new level is the first level of its world, that is,
        // when a world boundary was just crossed.
        if(Match3ProgressState.currentLevelIndex == SOSingleton<WorldsMapping>.Instance.GetFirstLevelIndexOfCurrentWorld(Match3ProgressState.currentLevelIndex))
        {
            Match3ProgressState.UpdatePrevWorldIndex();
            if(Match3ProgressState.curSagaWorldIndex < SOSingleton<WorldsMapping>.Instance.Worlds.Count - 1)
            {
                Match3ProgressState.inWorldLoop = false;
                Match3ProgressState.curSagaWorldIndex += 1;
            }
            else
            {
                Match3ProgressState.inWorldLoop = true;
                Match3ProgressState.curLoopWorldIndex += 1;
                // The loop world wraps to 0 once it reaches the loop length. The loop length is
                // then recomputed for the next pass.
                if(Match3ProgressState.curLoopWorldIndex == 0 || Match3ProgressState.curLoopWorldIndex >= Match3ProgressState.currentWorldsLoopLength)
                {
                    Match3ProgressState.curLoopWorldIndex = 0;
                    Match3ProgressState.UpdateWorldsLoopLength();
                }
            }
        }

        SavePlayerProgress();
    }

    public bool NeedInitialTutorial()
    {
        return Match3ProgressState.currentLevelIndex == 0 && !TownTutorialState.InitialTutorialCompleted;
    }
    
    /// <summary>
    /// Refreshes test assignments, then hands both running and ended tests to the game data as one
    /// combined list.
    /// </summary>
    public void ProcessABTests()
    {
        ActualizeABTests();
        var data = new List<PlayersAbTest>(runningABTests);
        data.AddRange(endedABTests);
        gameSession.GameData.SetAllPlayerTests(data);
    }

    // Вызывается каждый раз из ProcessABTests.
    public void ActualizeABTests()
    {
        List<ABTestConfig> testList = gameSession.GameData.GetAllABTests();
        
        Debug.LogWarning("Running tests: ");
        runningABTests.Do(t =>{Debug.Log(t.testID + "  " + t.entryID);});
        
        Debug.LogWarning("Ended tests: ");
        endedABTests.Do(t =>{Debug.Log(t.testID + "  " + t.entryID);});
        
        // Only runningABTests is checked here. A test already in endedABTests whose config is
        // active again goes through TryStartABTest once more.
        foreach (var test in testList)
        {
            if (test.active)
            {
                if (runningABTests.All(t => t.testID != test.testID))
                {
                    TryStartABTest(test);
                }
            }
            else
            {
                if (runningABTests.Any(t => t.testID == test.testID))
                {
                    FinishABTest(test);
                }
            }
        }
    }

    private void TryStartABTest(ABTestConfig test)
    {
        Debug.Log("TryStartTEST : " + test.testID);
        if (test.CheckRequirements(gameSession.GameData, this))
        {
            Debug.Log("Requirements passed : " + test.testID);
            SetABTest(test);
        }
    }

    private void FinishABTest(ABTestConfig test)
    {
        // Takes the running record out, stamps it with the entry chosen for finished tests, and
        // keeps it in endedABTests, so lookups still find it.
        var playerTest = runningABTests.FirstOrDefault(t => t.testID == test.testID);
        if (playerTest.Equals(null))
        {
            Debug.Log("Test not running");
            return;
        }
        runningABTests.Remove(playerTest);
        playerTest.entryIDAfterTestFinish = test.chosenEntryAfterFinish;
        endedABTests.Add(playerTest);
        gameSession.ABTestEventOccured("ABTestEvent.FINISH", test.testID, test.chosenEntryAfterFinish);
    }

    /// <summary>
    /// Weighted random pick. With weights 50, 30, 20 the roll is in 0..99. A roll of 65 fails the
    /// first entry, drops to 15, and lands in the second entry. If all weights sum to zero, no
    /// entry is chosen and only the error log runs.
    /// </summary>
    private void SetABTest(ABTestConfig test)
    {
        var playersAbTest = new PlayersAbTest()
        {
            testID = test.testID
        };

        List<int> weights = test.entries.Select(e => e.weight).ToList();
        int roll = UnityEngine.Random.Range(0, weights.Sum(w => w));
        for (int i = 0; i < weights.Count; i++)
        {
            if (roll < weights[i])
            {
                playersAbTest.entryID = test.entries[i].entryID;
                runningABTests.Add(playersAbTest);

                gameSession.ABTestEventOccured("ABTestEvent.START", test.testID, playersAbTest.entryID);
                Debug.LogError("Start AB test " + playersAbTest.testID + " " + playersAbTest.entryID);
                return;
            }
            roll -= weights[i];
        }
        Debug.LogError($"AB test for {test.testID} roll failed: {roll}, weights: {JsonHelper.SerializeToString(weights, Formatting.None)}");
    }

    /// <summary>
    /// Order of lookup: the running test's entry, else an ended test's post-finish entry when
    /// non-empty, else its original entry, and an empty string when the test is unknown.
    /// </summary>
    private string GetABTestEntry(string testId)
    {
        {
            var runningTest = runningABTests.FirstOrDefault(a => a.testID == testId);
            if (runningTest != null)
            {
                return runningTest.entryID;
            }
        }

        {
            var runningTest = endedABTests.FirstOrDefault(a => a.testID == testId);
            if (runningTest == null)
            {
                return "";
            }

            if (runningTest.entryIDAfterTestFinish != "")
            {
                return runningTest.entryIDAfterTestFinish;
            }

            return runningTest.entryID;
        }
    }

    /// <summary>
    /// Starts as a no-op delegate, so StateChanged has something to invoke until listeners are
    /// added.
    /// </summary>
    public static Action onStateChanged = () => { };

    /// <summary>
    /// Maps a content type string to the state that stores that kind of record. An unrecognised
    /// type returns null.
    /// </summary>
    public LCData GetLCData(string type, string id)
    {
        switch (type)
        {
            case "special_event":
                return storiesState.Find(id);
            case "tournament_offer":
                return TournamentsState.Find(id);
            case "cryptex_offer":
                return CryptexState.Find(id);
            case "magic_pouch":
                return MagicPouch.Find(id);
            case "confectum":
                return Confectum.Find(id);
            case "puzzle_event":
                return PuzzleState.Find(id);
            case "regular_offer":
                return RegularOffer.Find(id);
            case "expedition":
                return ExpeditionState.Find(id);
            default:
                return null;
        }
    }
    /// <summary>
    /// The same type strings as GetLCData. Data of the wrong class becomes null through the as cast
    /// and is passed on as null. An unrecognised type throws instead of being ignored.
    /// </summary>
    public void AddLCData(string type, LCData data)
    {
        switch (type)
        {
            case "special_event":
                storiesState.Add(data as StoryStateData);
                return;
            case "tournament_offer":
                TournamentsState.Add(data as TOStateData);
                return;
            case "cryptex_offer":
                CryptexState.Add(data as CryptexStateData);
                return;
            case "magic_pouch":
                MagicPouch.Add(data as MagicPouchData);
                return;
            case "confectum":
                Confectum.Add(data as ConfectumData);
                return;
            case "puzzle_event":
                PuzzleState.Add(data as PuzzleStateData);
                return;
            case "regular_offer":
                RegularOffer.Add(data as RegularOfferData);
                return;
            case "expedition":
                ExpeditionState.Add(data as ExpeditionData);
                return;
            default:
                throw new Exception("unknown lc type: " + type);
        }

    }


}

/// <summary>
/// One player's assignment in a test. Serialized inside PlayerProgress in either the running or the
/// ended list.
/// </summary>
[Serializable]
public class PlayersAbTest
{
    public string testID;
    public string entryID;
    public string entryIDAfterTestFinish; // Если не пустое, значит этот аб тест закончен

    public override string ToString()
    {
        return $"{testID}.{entryID}";
    }

    /// <summary>
    /// Same dot format as ToString, but with the entry assigned once the test ended.
    /// </summary>
    public string ToStringAfterFinished()
    {
        return $"{testID}.{entryIDAfterTestFinish}";
    }
}

public class PremiumState
{
    private bool isActive;
    public bool promoShown;

    public string subscriptionProduct;
    public string payload;


    /// <summary>
    /// Raises the change event on every call, even when the state is unchanged.
    /// </summary>
    public void SetActive(bool state)
    {
        isActive = state;
        UIEventManager.OnEvent(new PremiumStateChangedEvent{State = this.isActive});
    }

    public bool IsActive => isActive;

    /// <summary>
    /// Only the product is reset; the active flag and payload keep their values.
    /// </summary>
    public void Clear()
    {
        subscriptionProduct = null;
    }
}

public class ProfileState
{
    // Empty by default
    public string AvatarID;
    public string Nickname;

    public bool Facebook;

    /// <summary>
    /// An empty string counts as set; only a null avatar or a null nickname makes the profile
    /// empty.
    /// </summary>
    public bool IsEmpty => AvatarID == null || Nickname == null;
}

/// <summary>
/// Tracks a regenerating amount, such as lives, without storing the count. _fullRechargeTimeEnd is
/// the tick time at which the value is full again, _extraValue is stock above the maximum, and
/// _infinitуTimeEnd ends a period of unlimited value. The delegate properties are not serialized
/// and must be assigned before any method runs.
/// </summary>
public class RechargeableValue
{
    [field:NonSerialized] protected Func<int> InfiniteValue { get; set; } = () => 9999;
    protected long _fullRechargeTimeEnd;
    protected int _extraValue;
    protected long _infinitуTimeEnd;

    [field: NonSerialized] public Func<int> MaxValue { get; set; }
    [field: NonSerialized] public Func<int> SecondsToRechargeOne { get; set; }
    [field: NonSerialized] public Func<long> TickToRechargeOne{ get; set; }

    public int GetMax()
    {
        return MaxValue.Invoke();
    }
    
    public bool IsInfinite()
    {
        return _infinitуTimeEnd > TimeMachine.Now().Ticks;
    }

    public long GetTicksInfinite()
    {
        var delta = _infinitуTimeEnd - TimeMachine.Now().Ticks;
        return delta < 0 ? 0 : delta;
    }

    public void CompleteInfinite()
    {
        _infinitуTimeEnd = TimeMachine.Now().Ticks;
        CallValueChanged(0);
    }

    public bool IsMax()
    {
        var max = MaxValue.Invoke();
        return GetCurrent() >= max;
    }

    public bool HasAny()
    {
        return GetCurrent() > 0;
    }

    public bool HasExtra()
    {
        return _extraValue > 0;
    }

    /// <summary>
    /// Example: max 5, 1800 seconds per unit, full recharge 2700 seconds away gives ceil(1.5) = 2
    /// missing, so 3. Extra stock overrides the timer and returns max plus extra. While infinite,
    /// the fixed infinite value is returned unless ignoreInfinite is set.
    /// </summary>
    public int GetCurrent(bool ignoreInfinite = false)
    {
        if (IsInfinite() && !ignoreInfinite)
            return InfiniteValue.Invoke();

        var max = MaxValue.Invoke();
        long stor = SecondsToRechargeOne.Invoke();

        var time = TimeMachine.Now().Ticks;

        if (_extraValue > 0)
        {
            return max + _extraValue;
        }

        if (_fullRechargeTimeEnd <= time)
        {
            return max;
        }

        var value = (int) Math.Ceiling(TimeSpan.FromTicks(_fullRechargeTimeEnd - time).TotalSeconds / stor);
        return max - value;
    }

    /// <summary>
    /// Consumes extra stock first. The rest pushes the full-recharge time later by one recharge
    /// period per unit, counted from now if the value was full. Example: full at max 5 with 1800
    /// seconds per unit, removing 1 sets the end to now plus 1800 seconds, so the value reads 4.
    /// Empty or infinite values are left untouched.
    /// </summary>
    public void Remove(int count)
    {
        int delta = count;

        if (GetCurrent() <= 0) return;
        if (this.IsInfinite()) return;

        if (_extraValue > 0)
        {
            var extraDelta = Mathf.Clamp(delta, 0, _extraValue);
            _extraValue -= extraDelta;
            delta -= extraDelta;

            if (delta == 0)
            {
                CallValueChanged(-count);
                return;
            }
        }

        long time = TimeMachine.Now().Ticks;
        long timeToAdd;

        if (_fullRechargeTimeEnd < time)
        {
            timeToAdd = time + (delta * TickToRechargeOne.Invoke());
        }
        else
        {
            timeToAdd = _fullRechargeTimeEnd + (delta * TickToRechargeOne.Invoke());
        }

        _fullRechargeTimeEnd = timeToAdd;

        CallValueChanged(-count);
    }

    public void RemoveOne()
    {
        Remove(1);
    }
    
    protected virtual void CallValueChanged(int delta)
    {
    }
    /// <summary>
    /// Example: current 3, max 5, adding 4 gives delta -2, so the value becomes full and the 2
    /// overflow are stored as extra, reading 7. When the result stays below max, the full-recharge
    /// time moves earlier by count periods instead.
    /// </summary>
    public void Add(int count, bool canAddExtra = true)
    {
        if (IsInfinite() && !canAddExtra)
            return;
        int max = MaxValue.Invoke();

        // During an infinite period with extras allowed, the real count is read, so the overflow
        // is measured against stock rather than the infinite value.
        var current = GetCurrent(IsInfinite() && canAddExtra);

        var delta = max - current - count;
        if (delta > 0)
        {
            _fullRechargeTimeEnd -= TickToRechargeOne.Invoke() * count;
        }
        else
        {
            _fullRechargeTimeEnd = TimeMachine.Now().Ticks;
            if (canAddExtra)
            {
                _extraValue = Math.Abs(delta);
            }
        }

        CallValueChanged(count);
    }

    /// <summary>
    /// An active period is extended from its current end; otherwise the period runs from now.
    /// </summary>
    public void AddInfinite(int durationSeconds)
    {
        var ticksAmount = TimeSpan.FromSeconds(durationSeconds).Ticks;
        if (IsInfinite())
        {
            _infinitуTimeEnd += ticksAmount;
        }
        else
        {
            _infinitуTimeEnd = TimeMachine.Now().Ticks + ticksAmount;
        }

        CallValueChanged(default);
    }

    /// <summary>
    /// Добавление недостающих
    /// </summary>
    public bool Restore()
    {
        int current = GetCurrent(true);

        int delta = Mathf.Clamp(MaxValue.Invoke() - current, 0, MaxValue.Invoke());
        if (delta <= 0) return false;
        Add(delta, false);
        return true;
    }

    /// <summary>
    /// Returns -1 at or above max. The remaining time to full, modulo one recharge period, gives
    /// the time left in the current unit: 2700 seconds left with 1800 per unit gives 900.
    /// </summary>
    public long GetTicksLeftToNextRecharge()
    {
        int current = GetCurrent();
        int max = MaxValue.Invoke();
        if (current >= max) return -1;

        var secondsToRechargeOne = TickToRechargeOne.Invoke();

        long now = TimeMachine.Now().Ticks;
        return (_fullRechargeTimeEnd - now) % secondsToRechargeOne;
    }

    /// <summary>
    /// Time to the next unit plus one period for each further missing unit. With current 3 of 5,
    /// that is 900 + 1800 = 2700 seconds, matching the full-recharge time.
    /// </summary>
    public long GetTicksLeftToFullRecharge()
    {
        int current = GetCurrent();
        int max = MaxValue.Invoke();
        if (current >= max) return -1;
        return GetTicksLeftToNextRecharge() + TickToRechargeOne.Invoke() * (max -  current - 1);
    }

    /// <summary>
    /// These setters write the raw fields directly, without raising a change notification.
    /// </summary>
    public void Migration_SetFullRechargeTimeEnd(long value) {_fullRechargeTimeEnd = value;}
    public void Migration_SetExtraValue(int value) {_extraValue = value;}
    public void Migration_SetInfinitуTimeEnd(long value) {_infinitуTimeEnd = value;}

    /// <summary>
    /// Negative when extra stock is held, or during an infinite period, where current reads the
    /// infinite value.
    /// </summary>
    public int DeltaToMax()
    {
        int current = GetCurrent();
        return GetMax() - current;
    }
}

public class SettingsState
{
    // Is set by default
    public bool Music = true;
    public bool Sound = true;
}
