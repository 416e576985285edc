/*
 * Loads game data at start-up. The constructor fills _data so the base state downloads from the
 * game data URL. DownloadComplete decrypts and parses a non-empty download and saves it locally
 * only if its minimum client version is at or below the running client. The local file is then
 * read in every case, decrypted, parsed and checked again, and any failure there throws. On
 * success the data goes into the session and the FSM moves to DataLoadingState; OnExit records
 * version info for debugging and sets life constants.
 */
using Welrafen.MCMU.Managers;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Utils;
using Utils;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// State used to avoid BugReport at start-up
/// </summary>
public class GameDataLoadingState : ConfigFilesLoadingState
{
    public GameDataLoadingState(GameSession gameSession) : base(gameSession)
    {
        // The remote base URL is used twice, once with .md5 and once with .json, and the embedded
        // file name is passed both without and with its extension.
        _data = new DownloaderMono.DownloaderMonoData(Constants.GetGameDataUrl_Static() + ".md5", Constants.LocalGameDataPath, Path.GetFileNameWithoutExtension("EmbeddedGameData.json")
            , "EmbeddedGameData.json", (Constants.GetGameDataUrl_Static() + ".json"), Constants.GetLocalPath(""), false);
    }

    protected override void DownloadComplete(DownloadResult result, string downloadedGameDataString)
    {
        
        if (!string.IsNullOrEmpty(downloadedGameDataString))
        {
            var decryptedString = EncryptHelper.Decrypt(downloadedGameDataString);
            SerializableGameData downloadedGameData = GameDataFileReader.DeserialiseGameData(decryptedString);

            if (downloadedGameData != null)
            {
                var isDownloadedGameDataValid = GameDataIsValidForClientVersion(downloadedGameData);
                if (isDownloadedGameDataValid)
                {
                    // The raw encrypted string is saved, the same form that the local read below
                    // decrypts.
                    SaveFileToLocal(downloadedGameDataString);
                }
                else
                {
                    // A rejected download leaves the existing local file untouched, and that file
                    // is used below.
                    Debug.LogError("Downloaded gameData is not valid for client: " + Constants.ClientVersion + " GameDataNeedsClient: " + GetClientVersionOfGameData(downloadedGameData));
                }
            }
        }

        // Runs whether or not a download arrived or was saved, so a local game data file must
        // already exist.
        string data = File.ReadAllText(Constants.LocalGameDataPath);
        var decryptedData = EncryptHelper.Decrypt(data);
        SerializableGameData gameData = GameDataFileReader.DeserialiseGameData(decryptedData);

        if (gameData == null)
        {
            throw new Exception("LocalGameData is invalid can not run the game!");
        }
        
        var isGameDataValid = GameDataIsValidForClientVersion(gameData);
        if(!isGameDataValid)
        {
            throw new Exception("NO VALID GAME DATA FOR CLIENT: " + Constants.ClientVersion + " GameDataNeedsClient: " + GetClientVersionOfGameData(gameData));
        }

        this.GameSession.SetGameData(gameData);

        DataLoadingState dataLoadingState = new DataLoadingState(this.GameSession, LanguageUtils.GetSystemLanguage());
        this.GameSession.FSM.SetState(dataLoadingState);
    }

    bool GameDataIsValidForClientVersion(SerializableGameData serializableGameData)
    {
        Version gameDataVersion = GetClientVersionOfGameData(serializableGameData);
        // Valid when the client is at least the required version: a 1.4.0 client accepts data
        // needing 1.3.2 but rejects data needing 1.5.0.
        var isValid = (Constants.ClientVersion >= gameDataVersion);
        return isValid;
    }

    System.Version GetClientVersionOfGameData(SerializableGameData serializableGameData)
    {
        // Template Ids go through int.Parse until the MinClientVersion one matches, so a
        // non-numeric Id met earlier throws; no match throws below.
        var pair = serializableGameData.GameSettingsTemplates.FirstOrDefault(t => int.Parse(t.Id) == (int)GameSettingId.MinClientVersion);
        if (pair == null)
        {
            throw new Exception("No gameSettingTemplate ClientVersion");
        }

        Version gameDataVersion = CommonUtils.GetVersion(pair.Value);
        return gameDataVersion;
    }

    void InitializeConstants()
    {
        Constants.SetConstant_SecondsForRefillOneLife(CommonUtils.GetInt(GameSession.GameData.GetGameSetting(GameSettingId.SecondsCountForRefillOneLife)));

        Constants.SetConstant_MaxLivesCount(CommonUtils.GetInt(GameSession.GameData.GetGameSetting(GameSettingId.MaxLivesCount)));
    }

    public override void OnExit()
    {
        string minimalGameDataVersion = GameSession.GameData.GetGameSetting(GameSettingId.MinClientVersion);
        string vesrion = GameSession.GameData.GetGameSetting(GameSettingId.GameDataVersion);

        long vs = 0;
        // The version setting is read as DateTime ticks; if it does not parse, vs stays 0 and the
        // minimum DateTime is shown.
        long.TryParse(vesrion, out vs);

        DebugInfoData.GameDataVersion = "gameDataNeedsClient: " + minimalGameDataVersion + Environment.NewLine + "gameDataVersion: " + new DateTime(vs).ToLocalTime();

        // Runs after SetGameData, since the constants are read from GameSession.GameData.
        InitializeConstants();
    }
}
