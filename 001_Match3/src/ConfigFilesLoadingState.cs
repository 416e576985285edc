/*
 * Base game state that downloads a config file and keeps a local copy. OnEnter creates a
 * GameObject with a DownloaderMono, points its completion callback at DownloadComplete and starts
 * the download from _data, so a subclass must fill _data before the state is entered. Subclasses
 * override DownloadComplete to process the result and may call SaveFileToLocal to overwrite the
 * local file.
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Utils;
using Utils;

using Events.UIEvents;


using UnityEngine;

using Helpers.Log;


/// <summary>
/// Common State for Http loading configFiles and storing them locally
/// </summary>
public class ConfigFilesLoadingState : GameStateBase
{
    protected DownloaderMono.DownloaderMonoData _data;

    public ConfigFilesLoadingState(GameSession gameSession) : base(gameSession)
    {
    }

    public override void OnEnter()
    {
        var go = new GameObject("downloader");
        var down = go.AddComponent<DownloaderMono>();
        down.DownloadCompleteAction = DownloadComplete;

        down.Download(_data);
    }

    protected void SaveFileToLocal(string downloadedContent)
    {
        // The previous local content is read only to log whether the download changed it; the file
        // is overwritten either way.
        var content = FileStorageUtils.LoadTextFile(_data.LocalFilePath);
        var contentsAreEquals = string.Compare(content, downloadedContent) == 0;
        LogHelper.LogFormat(LogLevel.Debug, Color.grey, "Is previous content equals to downloaded = {0}", contentsAreEquals);

        FileStorageUtils.SaveTextFile(_data.LocalFilePath, downloadedContent);
        LogHelper.Log(LogLevel.Debug, Color.magenta, "Copied local locale to " + _data.LocalFilePath + " at: " + Time.time);
    }

    public override void OnUpdate()
    {

    }

    public override void OnExit()
    {
    }

    protected virtual void DownloadComplete(DownloadResult result, string downloadedGameDataString)
    {
    }

    #region EventHandlers
    protected override void OnUiEvent(UIEventBase e)
    {

    }

    #endregion
}
