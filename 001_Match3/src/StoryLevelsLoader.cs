/*
 * Loads the levels of one story event into its StoryModel. Paths come from the entry's levels URL
 * and the special_event content directory for its template. When the downloader is created, it
 * copies the bundled file, clears the downloader's copy flag and parses the local file at once
 * with isDownloadComplete false. After download, LevelsLoader.Init parses again with true, and
 * both results go to SetLevels.
 */
using System.IO;
using LoadableContent.Core.Manifest;
using UnityEngine;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.Story;

public class StoryLevelsLoader : LevelsLoader
{
    private readonly StoryModel _model;
    private readonly EntrySE _entry;

    private readonly string _filename;
    private readonly string _url;
    private readonly string _embeddedPath;
    private readonly string _localDirectoryPath;

    public StoryLevelsLoader(GameSession gameSession, StoryModel model, EntrySE entry) : base(gameSession)
    {
        _model = model;
        _entry = entry;

        _url = _entry.GetLevelsURL();
        // The URL's last segment without its extension becomes the file name for both the local
        // and embedded paths. A URL ending in /story_levels gives story_levels.
        _filename = System.IO.Path.GetFileNameWithoutExtension(_url);
        _localDirectoryPath = Utils.Constants.GetLocalPath(ManifestConfig.GetContentDirectory("special_event", entry.TemplateId));
        _localLevelsPath = Path.Combine(_localDirectoryPath, _filename);
        _embeddedPath = Path.Combine(ManifestConfig.GetContentDirectory("special_event", entry.TemplateId), _filename);
        CanDoOnPostDownload = true;
    }

    protected override void InitializeDownloaderData()
    {
        data = new DownloaderMono.DownloaderMonoData(_url + ".md5", _localLevelsPath, _embeddedPath, _filename, _url + ".zip", _localDirectoryPath, true);
    }

    protected override void OnDownloaderCreated(DownloaderMono downloader)
    {
        base.OnDownloaderCreated(downloader);
        downloader.TryCopyFileFromResources();
        downloader.tryCopyFileFromResources = false;
        InitLoadAllLevels(false);
    }

    protected override Match3.Match3ContextType Match3ContextType
    {
        get { return Match3.Match3ContextType.Story; }
    }

    protected override void OnInit() { }

    protected override void OnLevelsLoaded() { }

    protected override void OnLevelsParsed(Match3LevelsProvider data, bool isDownloadComplete)
    {
        _model.SetLevels(data, isDownloadComplete);
    }
}
