/*
 * Loading state that fetches the localization text for one language. The constructor builds
 * downloader data from the language's remote .txt and .md5 URLs plus local, embedded and folder
 * paths, and the inherited download flow calls DownloadComplete. A non-empty download is saved
 * locally. On exit the locale manager is initialized for the language and becomes the provider for
 * localized text.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.GD;

public class LocalizationLoadingState : ConfigFilesLoadingState
{
    private readonly Language _language;

    public LocalizationLoadingState(GameSession gameSession, Language language) : base(gameSession)
    {
        _language = language;
        string text_url = Utils.Constants.GetLocalizationUrl_Static(_language) + ".txt";
        string hash_url = Utils.Constants.GetLocalizationUrl_Static(_language) + ".md5";
        _data = new DownloaderMono.DownloaderMonoData(hash_url, Utils.Constants.GetLocalLocalizationFilePath(_language),
                                        Utils.Constants.GetLocalizationFilePath(_language),
                                        Utils.Constants.GetEmbeddedLocalizationFileName(_language), text_url, Utils.Constants.GetLocalPath("LocaleData"), false);
    }

    protected override void DownloadComplete(DownloadResult result, string downloadedString)
    {
        if (!string.IsNullOrEmpty(downloadedString))
        {
            SaveFileToLocal(downloadedString);
        }

        // The next state is set whatever the result, so a failed or empty download still moves on
        // to player progress.
        GameSession.FSM.SetState(new PlayerProgressLoadingState(GameSession));
    }

    public override void OnExit()
    {
        LocaleManager.Initialize(_language, null);
        LocalizedTextModule.LocalizationProvider = LocaleManager.Instance;
    }
}
