/*
 * Base for loaders that fetch a file through a DownloaderMono. Load first fills the downloader
 * data, then StartLoad creates a scene-persistent downloader object and starts the download.
 * Post-download work runs only when the download has finished and CanDoOnPostDownload is set.
 * Whichever of the two comes last triggers it, either from DownloadComplete or from an outside
 * call to TryDoOnPostDownload. Subclasses supply the data, the post-download work, per-frame
 * checks and IsLoaded.
 */
using DG.Tweening;
using Helpers.Log;
using UnityEngine;
using Utils;

public abstract class DataLoader
{
  protected readonly GameSession gameSession;
  protected bool downloadCompleted;
  protected DownloaderMono.DownloaderMonoData data;
  protected string downloadedString;
  protected float downloadCompleteTime;
  public bool CanDoOnPostDownload;

  public bool IsLoaded { get; protected set; }

  public DataLoader(GameSession gameSession) => this.gameSession = gameSession;

  public virtual void Load()
  {
    this.InitializeDownloaderData();
    this.StartLoad();
  }

  protected virtual void StartLoad()
  {
    GameObject downloaderObject = new GameObject("downloader_" + this.GetType());
    // Kept across scene loads, so a scene change during the download does not destroy the
    // downloader.
    UnityEngine.Object.DontDestroyOnLoad(downloaderObject);
    DownloaderMono downloaderMono = downloaderObject.AddComponent<DownloaderMono>();
    downloaderMono.DownloadCompleteAction = new System.Action<DownloadResult, string>(this.DownloadComplete);
    downloaderMono.SetData(this.data);
    // Hook for subclasses to adjust the downloader after its data is set and before the download
    // starts.
    this.OnDownloaderCreated(downloaderMono);
    downloaderMono.Download(this.data);
  }

  protected virtual void OnDownloaderCreated(DownloaderMono downloader)
  {
  }

  protected virtual void DownloadComplete(DownloadResult result, string downloadedString)
  {
    // Marked complete even on failure or empty text. In that case downloadedString keeps its
    // previous value, which is null unless set earlier.
    this.downloadCompleted = true;
    if (result == DownloadResult.Ok && !string.IsNullOrEmpty(downloadedString))
    {
      this.downloadedString = downloadedString;
      this.downloadCompleteTime = Time.time;
    }
    this.TryDoOnPostDownload();
  }

  public void TryDoOnPostDownload()
  {
    if (!this.downloadCompleted || !this.CanDoOnPostDownload)
      return;
    this.DoOnPostDownload();
  }

  protected virtual void DoOnPostDownload()
  {
  }

  protected virtual void InitializeDownloaderData()
  {
  }

  protected void SaveFileToLocal(string downloadedContent, float time)
  {
    // The comparison with the old local content only feeds the debug log; the file is overwritten
    // either way.
    bool flag = string.Compare(FileStorageUtils.LoadTextFile(this.data.LocalFilePath), downloadedContent) == 0;
    LogHelper.LogFormat(LogLevel.Debug, Color.grey, "Is previous content equals to downloaded = {0}", (object) flag);
    FileStorageUtils.SaveTextFile(this.data.LocalFilePath, downloadedContent);
    LogHelper.Log(LogLevel.Debug, Color.magenta, (object) ("Copied local locale to " + this.data.LocalFilePath + " at: " + (object) time));
  }

  public virtual void OnUpdate()
  {
  }

  public virtual void OnStateExit()
  {
  }
}
