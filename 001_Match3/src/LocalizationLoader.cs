/*
 * Loads the text for one Language and sets up LocaleManager with it. After the download step, the
 * downloaded text is used when non-empty; otherwise LocaleManager.GetLangText supplies it. Init
 * then saves any downloaded text, initializes LocaleManager and makes it the LocalizedTextModule
 * provider. The next OnUpdate dispatches the processed event and sets IsLoaded.
 */
using UnityEngine;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Analytics.Events;
using Weldavo.Core.ComponentProxy.Common.Text;

public class LocalizationLoader : DataLoader
{
    private readonly Language _language;
    private string _langText;
    private bool _inited;

    public LocalizationLoader(GameSession gameSession, Language language) : base(gameSession)
    {
        _language = language;
        downloadedString = null;
    }

    protected override void InitializeDownloaderData()
    {
        string localUrl = Utils.Constants.GetLocalizationUrl_Static(_language) + ".txt";
        string md5Url = Utils.Constants.GetLocalizationUrl_Static(_language) + ".md5";

        // The .md5 and .txt URLs share the language's base URL, and local files go under the
        // LocaleData path.
        data = new DownloaderMono.DownloaderMonoData(md5Url,
            Utils.Constants.GetLocalLocalizationFilePath(_language),
            Utils.Constants.GetLocalizationFilePath(_language),
            Utils.Constants.GetEmbeddedLocalizationFileName(_language),
            localUrl,
            Utils.Constants.GetLocalPath("LocaleData"),
            false);
    }

    protected override void DoOnPostDownload()
    {
        base.DoOnPostDownload();
        _langText = string.IsNullOrEmpty(downloadedString) == false ?
            downloadedString :
            LocaleManager.GetLangText(_language);
        Init();
    }

    private void Init()
    {
        gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("localizations_loaded"));
        if (downloadedString != null)
        {
            SaveFileToLocal(downloadedString, downloadCompleteTime);
        }

        LocaleManager.Initialize(_language, _langText);
        LocalizedTextModule.LocalizationProvider = LocaleManager.Instance;

        _inited = true;
    }

    public override void OnUpdate()
    {
        if (IsLoaded || !_inited)
        {
            return;
        }

        gameSession.BGSEventDispatcher.DispatchEvent(new ApplicationLoadingEvent("localizations_processed"));
        IsLoaded = true;
    }
}
