/*
 * Loads game data after the download. A downloaded copy that decrypts, parses and fits the client
 * version is saved locally. The local game data file is then always read, checked the same way and
 * installed into the session, and the lives constants are set from its settings. Init only sets a
 * flag; the next OnUpdate raises IsLoaded, so loading reports done one frame after processing.
 */
using System;
using System.IO;
using Analytics.Events;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Helpers.Log;
using UnityEngine;
using Utils;

public class GameDataLoader : DataLoader
{
  private bool _inited;

  public GameDataLoader(GameSession gameSession)
    : base(gameSession)
  {
  }

  protected override void InitializeDownloaderData()
  {
    this.data = new DownloaderMono.DownloaderMonoData(Constants.GetGameDataUrl_Static() + ".md5", Constants.LocalGameDataPath, Path.GetFileNameWithoutExtension("EmbeddedGameData.json"), "EmbeddedGameData.json", Constants.GetGameDataUrl_Static() + ".json", Constants.GetLocalPath(string.Empty));
  }

  protected override void DoOnPostDownload()
  {
    base.DoOnPostDownload();
    // Reset so OnUpdate cannot mark loading done while Init runs or after it throws.
    this._inited = false;
    this.Init();
  }

  private void Init()
  {
    this.gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("gamedata_loaded", ""));
    if (!string.IsNullOrEmpty(this.downloadedString))
    {
      SerializableGameData gameData = GameDataFileReader.DeserialiseGameData(EncryptHelper.Decrypt(this.downloadedString));
      if (gameData != null)
      {
        if (GameDataLoader.GameDataIsValidForClientVersion(gameData))
          this.SaveFileToLocal(this.downloadedString, this.downloadCompleteTime);
        else
          Debug.LogError((object) ("Downloaded gameData is not valid for client: " + (object) Constants.ClientVersion + " GameDataNeedsClient: " + (object) GameDataLoader.GetClientVersionOfGameData(gameData)));
      }
    }
    // The local file is read even when nothing was downloaded or the download was rejected, so a
    // local copy must exist. An unparsable copy, or one needing a newer client, throws and stops
    // loading.
    SerializableGameData gameData1 = GameDataFileReader.DeserialiseGameData(EncryptHelper.Decrypt(File.ReadAllText(Constants.LocalGameDataPath)));
    if (gameData1 == null)
      throw new Exception("LocalGameData is invalid can not run the game!");
    if (!GameDataLoader.GameDataIsValidForClientVersion(gameData1))
      throw new Exception("NO VALID GAME DATA FOR CLIENT: " + (object) Constants.ClientVersion + " GameDataNeedsClient: " + (object) GameDataLoader.GetClientVersionOfGameData(gameData1));
    this.gameSession.SetGameData(gameData1);
    string str = this.gameSession.GameData.GetGameSetting(GameSettingId.MinClientVersion);
    long result;
    // If the setting does not parse, result stays 0 and the debug text shows DateTime(0) in local
    // time.
    long.TryParse(this.gameSession.GameData.GetGameSetting(GameSettingId.GameDataVersion), out result);
    DebugInfoData.GameDataVersion = "gameDataNeedsClient: " + str + Environment.NewLine + "gameDataVersion: " + (object) new DateTime(result).ToLocalTime();
    this.InitializeConstants();
    this._inited = true;
  }

  private static bool GameDataIsValidForClientVersion(SerializableGameData serializableGameData)
  {
    Version versionOfGameData = GameDataLoader.GetClientVersionOfGameData(serializableGameData);
    // A client at 1.5 accepts data needing 1.4 or 1.5 but rejects data needing 1.6.
    return Constants.ClientVersion >= versionOfGameData;
  }

  private static Version GetClientVersionOfGameData(SerializableGameData serializableGameData)
  {
    // The required client version comes from the settings template whose Id parses to 1. A
    // non-numeric Id makes int.Parse throw, and a missing template throws below.
    GameSettingTemplate settingTemplate = serializableGameData.GameSettingsTemplates.FirstOrDefault<GameSettingTemplate>((Func<GameSettingTemplate, bool>) (t => int.Parse(t.Id) == 1));
    if (settingTemplate == null)
      throw new Exception("No gameSettingTemplate ClientVersion");
    return CommonUtils.GetVersion(settingTemplate.Value);
  }

  private void InitializeConstants()
  {
    Constants.SetConstant_SecondsForRefillOneLife(CommonUtils.GetInt(this.gameSession.GameData.GetGameSetting(GameSettingId.SecondsCountForRefillOneLife)));
    Constants.SetConstant_MaxLivesCount(CommonUtils.GetInt(this.gameSession.GameData.GetGameSetting(GameSettingId.MaxLivesCount)));
  }

  public override void OnUpdate()
  {
    if (this.IsLoaded || !this._inited)
      return;
    this.gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("gamedata_processed", ""));
    this.IsLoaded = true;
  }
}
