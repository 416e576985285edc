using System;
using System.Collections.Generic;
using Analytics;
using Analytics.Events;
using Analytics.Tracker;
using Weldavo.Core.Extensions;
using Welrafen.MCMU;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.Managers.InApp;
using Welrafen.MCMU.Managers.Messages;
using Welrafen.MCMU.PP;
using Configs;
using Controller;
using Events;
using Events.UIEvents;
using Firebase;
using Firebase.Analytics;
using Helpers.Log;
using LoadableContent.Expeditions;
using LoadableContent.Story.PlayerProgress;
using Loading;
using Managers;
using Managers.Ads;
using Match3;
using Requirements;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.U2D;
using Utils;

public class GameSession
{
#region properties

    public readonly FSM FSM;
    public readonly LoadingParameters LoadingParameters;
    public GameData GameData { get; private set; }
    public PlayerProgress PlayerProgress { get; private set; }
    public CommandProcessor CommandProcessor { get; private set; }

    public Match3LevelsProvider Match3LevelsProvider
    {
        get { return GetMatch3LevelsProvider(); }
    }

    private Match3LevelsProvider Match3LevelsProvider_Normal;
    private Match3LevelsProvider Match3LevelsProvider_Hard;
    public EventChainManager EventChainManager;
    public InAppPurchaseGameManager InAppGameManager { get; private set; }
    public Sounds.SoundController SoundController { get; private set; }
    public MessageManager MessageManager { get; private set; }
    public NotificationManager NotificationManager { get; private set; }
    public DeviceManager DeviceManager { get; private set; }
    public EmailManager EmailManager { get; private set; }
    public PremiumManager PremiumManager { get; private set; }
    public AdsManager AdsManager { get; private set; }
    public Saviour Saviour { get; private set; }
    public RequirementChecker Checker { get; private set; }
    public LoadableContent.Core.Manifest.ManifestManager ManifestManager { get; private set; }
    public LoadableContent.Core.ContentManager ContentManager { get; private set; }
    public LoadableContent.Core.Manifest.LCHelper LCHelper { get; private set; }
    public BGSEventDispatcher BGSEventDispatcher { get; private set; }
    public SessionTracker SessionTracker { get; private set; }
    public ConsumableTracker ConsumableTracker { get; private set; }
    public ClientConfig Config;
    public bool firstSession = false;
    public bool isCheatsEnabled { get; private set; }
    public bool Valid = true;
    public FirebaseApp FirebaseApp { get; private set; }
    private string userIDToSetAfterFirebaseInit;

    public Match3ContextKeeper Match3ContextKeeper { get; private set; }

#endregion

#region ctor

    public GameSession(ClientConfig config, LoadingParameters parameters)
    {
        FSM = new FSM();
        Config = config;
        LoadingParameters = parameters;
        GameServer.Instance.gs = this;
        InitNotificationManager();
        InitDeviceManager();
        InitEmailManager();
        Match3ContextKeeper = new Match3ContextKeeper(this);

        isCheatsEnabled = false;
        SpriteAtlasManager.atlasRequested -= OnAtlasRequested;
        SpriteAtlasManager.atlasRequested += OnAtlasRequested;
        SpriteAtlasManager.atlasRegistered -= OnAtlasRegistered;
        SpriteAtlasManager.atlasRegistered += OnAtlasRegistered;
    }

    public static Dictionary<string, List<Action<SpriteAtlas>>> atlasRequests = 
        new Dictionary<string, List<Action<SpriteAtlas>>>();

    private static void OnAtlasRequested(string atlasName, Action<SpriteAtlas> callback)
    {
        Debug.Log("Requested: " + atlasName);
        if (!atlasRequests.ContainsKey(atlasName)) atlasRequests.Add(atlasName, new List<Action<SpriteAtlas>>());
        atlasRequests[atlasName].Add(callback);
    }

    private static void OnAtlasRegistered(SpriteAtlas atlas)
    {
        Debug.Log("Loaded: " + atlas.name);
        atlasRequests.Remove(atlas.name);
    }

#endregion

#region  lifecycle

    /// <summary>
    /// Перед самым первым действием в контексте запуска метода ApplicationController.Start()
    /// </summary>
    public void OnApplicationStart()
    {
        UIEventManager.OnEvent(new ApplicationEvent("ApplicationEvent.Start"));
    }

    /// <summary>
    /// Вызвать, когда приложение приостановило активность или возобновило её
    /// </summary>
    public void OnApplicationPaused(bool pauseState)
    {
        NotificationManager.OnApplicationPause(pauseState);
        if (BGSEventDispatcher != null)
            BGSEventDispatcher.OnApplicationPause(pauseState);
        EmailManager.OnApplicationPaused(pauseState);

        if (SoundController != null)
            SoundController.OnApplicationPaused(pauseState);

        UIEventManager.OnEvent(new ApplicationEvent(pauseState ? "ApplicationEvent.Pause" : "ApplicationEvent.Resume"));

        FSM.OnApplicationPaused(pauseState);

        if (AdsManager != null)
            AdsManager.OnApplicationPaused(pauseState);
    }

    /// <summary>
    /// Вызывается, когда приложение закрывается.
    /// </summary>
    public void OnApplicationQuit()
    {
        UIEventManager.OnEvent(new ApplicationEvent("ApplicationEvent.Quit"));
    }

#endregion

#region set data methods

    public void SetGameData(SerializableGameData serializableGameData)
    {
        GameData = new GameData(serializableGameData);
    }

    // one for the game: a restarted session unhooks the one before it from the progress changes
    private static PlayerProgressSynchronizer _synchronizer;

    public void SetPlayerProgress(PlayerProgress playerProgress)
    {
        PlayerProgress = playerProgress;
        PlayerProgress.Init(this);
        if (_synchronizer != null) PlayerProgress.onStateChanged -= _synchronizer.OnSyncDataChanged;
        _synchronizer = new PlayerProgressSynchronizer(PlayerProgress, GameData, null);
        PlayerProgress.onStateChanged += _synchronizer.OnSyncDataChanged;
        Saviour = new Saviour(this, PlayerProgress);
        Checker = new RequirementChecker(this);
    }

    public void ABTestEventOccured(string type, string testID, string entryID)
    {
        ABTestEvent abTestEvent =
            new ABTestEvent(type, PlayerProgress.Match3ProgressState.currentLevelIndex + 1, testID, entryID);
        LogHelper.LogWarning("Chosen " + testID + "   " + entryID, LogLevel.Debug);
        if (BGSEventDispatcher == null) _abTestEventsTempList.Add(abTestEvent);
        else BGSEventDispatcher.DispatchEvent(abTestEvent);
    }

    public void SetMatch3Levels(Match3LevelsProvider levels)
    {
        Match3LevelsProvider_Normal = levels;
    }

    public void SetMatch3LevelsAB(Match3LevelsProvider levels)
    {
        Match3LevelsProvider_Hard = levels;
    }

    private readonly List<ABTestEvent> _abTestEventsTempList = new List<ABTestEvent>();

    private Match3LevelsProvider GetMatch3LevelsProvider()
    {
        var result = Match3LevelsProvider_Normal;
        var abTest = PlayerProgress.runningABTests.FirstOrDefault((a)=>a.testID == "Levels_134_230_mar_2019");
        if (abTest != null && abTest.entryID == "Hard" && Match3LevelsProvider_Hard != null) result = Match3LevelsProvider_Hard;

        return result;
    }

    public void SetCommandProcessor()
    {
        if (GameData == null) throw new Exception("Game data null!");
        if (PlayerProgress == null) throw new Exception("PlayerProgress null!");

        CommandProcessor = new CommandProcessor(this);
        InitConvertingOffers();
        InitAirBalloon();
        InitEventChainManager();
        InitMatch3Help();
        InitializePremiumManager();
        InitAdsManager();
    }

    public void SetInAppPurchaseGameManager()
    {
        InAppGameManager = new InAppPurchaseGameManager(this);
        InAppGameManager.StartInitialize();
    }

    public void InitializePremiumManager()
    {
        PremiumManager = new PremiumManager(this);
    }

    public void InitializeMessagesManager()
    {
        MessageManager = new MessageManager(this);
    }

    public void InitSoundController()
    {
        SoundController = Sounds.SoundController.Instance;
    }

    private void InitNotificationManager()
    {
        NotificationManager = new NotificationManager(this);
    }

    private void InitDeviceManager()
    {
        DeviceManager = new DeviceManager(this);
    }

    public void InitializeBGS()
    {
        BGSEventDispatcher = new BGSEventDispatcher(this);
        SessionTracker = new SessionTracker(this);
        if (_abTestEventsTempList.Count > 0)
            _abTestEventsTempList.ForEach(BGSEventDispatcher.DispatchEvent);
    }

    public void InitializeAnalyticTrackers()
    {
        ConsumableTracker = new ConsumableTracker(this);
    }

    public void InitEmailManager()
    {
        EmailManager = new EmailManager(this);
    }

    public void InitConvertingOffers()
    {
        PlayerProgress.ConvertingOfferState.SetGameSession(this);
    }

    public void InitAirBalloon()
    {
        PlayerProgress.AirBalloonState.SetGameSession(this);
    }

    public void InitMatch3Help()
    {
        PlayerProgress.Match3HelpState.SetGameSession(this);
    }

    public void InitEventChainManager()
    {
        EventChainManager = new EventChainManager(this);
    }

    public void ToggleCheats()
    {
        isCheatsEnabled = !isCheatsEnabled;
        FSM.ToggleCheats(isCheatsEnabled);
    }

    public void InitManifestManager()
    {
        LCHelper = new LoadableContent.Core.Manifest.LCHelper(this);
        ManifestManager = new LoadableContent.Core.Manifest.ManifestManager(this);
        ContentManager = new LoadableContent.Core.ContentManager(this);
    }

    public void InitAdsManager()
    {
        AdsManager = new AdsManager(this);
        AdsManager.Init();
    }

#endregion

#region getters

    public string UserId
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public string VendorID
    {
        get { return DeviceID.Get(); }
    }

    #endregion

    public void OnFirebaseInited(FirebaseApp firebaseApp)
    {
        FirebaseApp = firebaseApp;
        if (!String.IsNullOrEmpty(userIDToSetAfterFirebaseInit))
        {
            FirebaseAnalytics.SetUserId(userIDToSetAfterFirebaseInit);
            FirebaseAnalytics.SetUserProperty("platform", DeviceManager.OS);
            userIDToSetAfterFirebaseInit = null;
        }
    }

    public void SetFirebaseUserID(string userID)
    {
        if (FirebaseApp != null)
        {
            FirebaseAnalytics.SetUserId(userID);
        }
        else userIDToSetAfterFirebaseInit = userID;
    }

    public StateAdapter GetState()
    {
        return FSM.State.GetState();
    }
}
