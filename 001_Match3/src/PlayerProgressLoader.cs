/*
 * Loads or creates the player's PlayerProgress, installs it in the GameSession, and waits for two
 * asynchronous completions before reporting loaded. DoOnPostDownload builds the state, sets the
 * analytics user IDs, then starts a progress sync and a charge load. Each completion callback sets
 * its flag, removes itself and calls CheckIsAllLoaded, which sets IsLoaded only once both flags
 * are set. On state exit, first-start, migration and game-data-version commands run.
 */
using System;

using UnityEngine;

using Welrafen.MCMU.GD;

using Utils;
using Analytics.Events;

public class PlayerProgressLoader : DataLoader
{
    private bool _isFirstStart;

    private bool _playerProgressLoaded;
    private bool _chargesLoaded;

    public PlayerProgressLoader(GameSession gameSession) : base(gameSession) { }

    public override void Load()
    {
        // No file is fetched for progress; the download is simply marked complete.
        downloadCompleted = true;
    }

    protected override void DoOnPostDownload()
    {
        base.DoOnPostDownload();
        Init();
        InitAppsflyer();
        InitFirebase();

        // Listeners are registered before StateChanged and LoadCharges start the work, so a
        // completion raised during those calls is still received.
        PlayerProgressSynchronizer.AddSyncFinishedListener(CheckLoadGame_PlayerProgress);
        PlayerProgress.StateChanged();

        Charger.AddLoadFinishedListener(CheckLoadGame_Charger);
        gameSession.PlayerProgress.Charger.LoadCharges();
    }

    /// <summary>
    /// Picks the state in this order: a runtime state from LoadingParameters, then the restore
    /// file, then the regular progress file, and a new PlayerProgress when neither file exists. The
    /// restore file is deleted once used, and so is the restore path when a runtime state is given.
    /// </summary>
    private void Init()
    {
        gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("progress_loaded"));
        PlayerProgress state = gameSession.LoadingParameters.State;
        if (state == null)
        {
            string savedState = Utils.FileStorageUtils.LoadTextFile(Utils.Constants.PlayerProgressRestorePath);
            if (savedState != null)
            {
                Debug.Log("STATE RESTORE FOUND - FILE");
                Utils.FileStorageUtils.DeleteFile(Utils.Constants.PlayerProgressRestorePath);
            }
            else
            {
                savedState = Utils.FileStorageUtils.LoadTextFile(Utils.Constants.PlayerProgressPath);
            }

            // Only a missing file counts as a first start. It sets the session's firstSession flag
            // and later triggers InitialCommand in OnStateExit.
            _isFirstStart = savedState == null;

            if (_isFirstStart)
            {
                gameSession.firstSession = true;
                state = new PlayerProgress(gameSession.UserId, gameSession.GameData);

                Debug.LogError("PLAYER PROGRESS CREATED: " + state.UserID);
            }
            else
            {
                string decryptedState = EncryptHelper.Decrypt(savedState);
                state = PlayerProgress.Deserialize(decryptedState);
                if (state == null)
                {
                    // Stored text is decrypted before deserializing. A null result throws, with
                    // the decrypted text in the message.
                    throw new Exception("Can't deserialize stored player progress: " + decryptedState);
                }

                state.OnPostDeserialize();
            }

            Debug.Log("State Loaded: " + state.UserID +
                " - saveID: " + state.SaveID +
                ", level: " + state.Match3ProgressState?.currentLevelIndex);
        }
        else
        {
            Debug.Log("STATE RESTORE FOUND - RUNTIME");
            Utils.FileStorageUtils.DeleteFile(Utils.Constants.PlayerProgressRestorePath);
        }

        // The chosen state is saved at once, then handed to GameServer and the session before the
        // command processor, sound controller and manifest manager are set up.
        state.SavePlayerProgress(false);

        GameServer.Instance.Init(state, gameSession.GameData);
        gameSession.SetPlayerProgress(state);
        gameSession.SetCommandProcessor();
        gameSession.InitSoundController();
        gameSession.InitManifestManager();

        TimeMachine.Timelapse = state.Timelapse;
    }

    private void InitAppsflyer()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setCustomerUserID(gameSession.PlayerProgress.UserID);

        AppsFlyer.setAppID(Utils.Constants.ApplicationIdentifier);
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    private void InitFirebase()
    {
        gameSession.SetFirebaseUserID(gameSession.PlayerProgress.UserID);
    }

    private void CheckLoadGame_PlayerProgress()
    {
        _playerProgressLoaded = true;
        PlayerProgressSynchronizer.RemoveSyncFinishedListener(CheckLoadGame_PlayerProgress);
        CheckIsAllLoaded();
    }

    private void CheckLoadGame_Charger()
    {
        _chargesLoaded = true;
        Charger.RemoveLoadFinishedListener(CheckLoadGame_Charger);
        CheckIsAllLoaded();
    }

    private void CheckIsAllLoaded()
    {
        if (!_playerProgressLoaded || !_chargesLoaded)
        {
            return;
        }

        gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("progress_processed"));
        IsLoaded = true;
    }

    /// <summary>
    /// InitialCommand for a new player runs before migration and the game data version update.
    /// </summary>
    public override void OnStateExit()
    {
        if (_isFirstStart)
        {
            gameSession.CommandProcessor.Execute(new InitialCommand());
        }

        MigrateIfNeed(gameSession.PlayerProgress);
        SetGameDataVersion(gameSession.PlayerProgress);
    }

    /// <summary>
    /// Migrates when the stored client version is null or older than Constants.ClientVersion.
    /// Stored 1.2.0 with game 1.3.0 migrates; equal versions skip.
    /// </summary>
    private void MigrateIfNeed(PlayerProgress playerProgress)
    {
        Version playerProgressClientVersion = playerProgress.CurrentClientVersion;
        Version gameClientVersion = Constants.ClientVersion;

        if (playerProgressClientVersion != null
            && gameClientVersion <= playerProgressClientVersion)
        {
            return;
        }

        gameSession.CommandProcessor.Execute(new MigrateCommand(playerProgressClientVersion, gameClientVersion));
    }

    private void SetGameDataVersion(PlayerProgress playerProgress)
    {
        long playerProgressGameDataVersion = playerProgress.CurrentGameDataVersion;
        long gameDataVersion = CommonUtils.GetLong(gameSession.GameData.GetGameSetting(GameSettingId.GameDataVersion));

        var command = new SetGameDataVersionCommand(playerProgressGameDataVersion, gameDataVersion);
        // The command executes only when CheckFast accepts it for the current game data and
        // progress.
        if (command.CheckFast(gameSession.GameData, playerProgress))
        {
            gameSession.CommandProcessor.Execute(command);
        }
    }
}
