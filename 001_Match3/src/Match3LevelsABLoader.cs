/*
 * Saga level loader for the AB levels file at LocalLevelsPathAB; parsed levels go to
 * GameSession.SetMatch3LevelsAB. Both hooks are empty, so unlike the main levels loader it
 * dispatches no loading events.
 */
using System.IO;

public class Match3LevelsABLoader : LevelsLoader
{
    private bool _inited;

    public Match3LevelsABLoader(GameSession gameSession) : base(gameSession)
    {
        _localLevelsPath = Utils.Constants.LocalLevelsPathAB;
    }

    protected override void InitializeDownloaderData()
    {
        // The .md5 and .zip URLs both come from the AB levels base URL.
        data = new DownloaderMono.DownloaderMonoData(Utils.Constants.GetLevelsABUrl_Static() + ".md5", Utils.Constants.LocalLevelsPathAB,
            Path.GetFileNameWithoutExtension("SYTAREXLevels_AB.txt"), "SYTAREXLevels_AB.txt", Utils.Constants.GetLevelsABUrl_Static() + ".zip", Utils.Constants.GetLocalPath(string.Empty), true);
    }

    protected override Match3.Match3ContextType Match3ContextType
    {
        get { return Match3.Match3ContextType.Saga; }
    }

    protected override void OnInit()
    {
    }

    protected override void OnLevelsLoaded()
    {
    }

    protected override void OnLevelsParsed(Match3LevelsProvider data, bool isDownloadComplete)
    {
        gameSession.SetMatch3LevelsAB(data);
    }
}
