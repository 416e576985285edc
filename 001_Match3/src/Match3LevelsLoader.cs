/*
 * Saga level loader for the main levels file at LocalLevelsPath; parsed levels go to
 * GameSession.SetMatch3Levels.
 */
using System.IO;

public class Match3LevelsLoader : LevelsLoader
{
    private bool _inited;

    public Match3LevelsLoader(GameSession gameSession) : base(gameSession)
    {
        _localLevelsPath = Utils.Constants.LocalLevelsPath;
    }

    protected override void InitializeDownloaderData()
    {
        data = new DownloaderMono.DownloaderMonoData(Utils.Constants.GetLevelsUrl_Static() + ".md5", Utils.Constants.LocalLevelsPath,
            Path.GetFileNameWithoutExtension("SYTAREXLevels_Nina.txt"), "SYTAREXLevels_Nina.txt", Utils.Constants.GetLevelsUrl_Static() + ".zip", Utils.Constants.GetLocalPath(string.Empty), true);
    }

    protected override Match3.Match3ContextType Match3ContextType
    {
        get { return Match3.Match3ContextType.Saga; }
    }

    /// <summary>
    /// Runs at the start of LevelsLoader.Init, so levels_loaded is dispatched before the local file
    /// is saved and parsed.
    /// </summary>
    protected override void OnInit()
    {
        gameSession.BGSEventDispatcher.DispatchEvent(new Analytics.Events.ApplicationLoadingEvent("levels_loaded"));
    }

    /// <summary>
    /// Runs on the first OnUpdate after Init, so levels_processed follows the parse and comes just
    /// before IsLoaded is set.
    /// </summary>
    protected override void OnLevelsLoaded()
    {
        gameSession.BGSEventDispatcher.DispatchEvent(new Analytics.Events.ApplicationLoadingEvent("levels_processed"));
    }

    protected override void OnLevelsParsed(Match3LevelsProvider data, bool isDownloadComplete)
    {
        gameSession.SetMatch3Levels(data);
    }
}
