using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Analytics;
using Managers.GDPR;
using Server;
using UnityEngine;
using UnityEngine.Purchasing;
using Utils;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using Welrafen.MCMU.Managers.LocaleManager;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

public class ServerTests : SessionTest
{
    /// The start boosters that a sync gives from their level on (none at the levels here).
    static readonly string Boosters = "{ StartBoostersTemplates: [" + string.Join(",", new[] { "BombAndCross", "Rainbow", "RainbowAndBlast" }.Select(b =>
        $"{{ Id: '{b}', BoosterId: '{b}', ItemId: 'trickHummer', RequiresLevel: 9, ShopOffer: 'hammers', Description: '{b}' }}")) + "] }";

    [Fact]
    public void AChangedProgressOfAFacebookPlayerIsSentToTheServerAndTheServersProgressIsTakenIn()
    {
        var progress = NewSession(Boosters).PlayerProgress;
        using var server = new LocalServer { Answer = "{ match3Progress: { currentLevelIndex: 3 }, difficultyPoint: 7 }" };
        GameServer.Config.Config.synchro = server.Url + "/synchro";
        progress.facebookID = "fb1";
        try
        {
            PlayerProgress.StateChanged();
            Assert.True(Until(() => progress.syncIndex == 1));
        }
        finally
        {
            progress.facebookID = "";
            ServerConfig.Erase();
        }

        var (path, body) = Assert.Single(server.Requests);
        var form = HttpUtility.ParseQueryString(body);
        Assert.Equal("/synchro", path);
        Assert.Equal(("fb1", "0", "player"), (form["userId"], form["syncIndex"], form["from"]));
        Assert.Equal(3, progress.Match3ProgressState.currentLevelIndex);
        Assert.Equal(7, progress.difficultyPoint);
    }

    [Fact]
    public void ServerFailuresLeaveTheProgressAsItWasAndKeepAnalyticsForTheNextSession()
    {
        var (persistent, culture) = (Application.persistentDataPath, CultureInfo.CurrentCulture);
        using var server = new LocalServer();
        try
        {
            Until(() => false, 120); // earlier sessions' analytics requests end and save their queue first
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            // nothing listens at the first session's address: its batch is kept in the saved queue for the next one
            var first = new StatSession(LocalServer.FreeAddress(), "sytarex", false, "retried", "io");
            first.Register("retried", "vendor", "io", 0, 0, 0, "", "");
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device whose locale writes decimal commas
            first.RegisterPaymentEx("pile", 1.99f, "EUR", 1.5f, 0, new System.Collections.Generic.Dictionary<string, string>());
            Assert.True(Until(() => File.Exists(Constants.BGSSharedObjectPath) && File.ReadAllText(Constants.BGSSharedObjectPath).Contains("usd_amount")));
            new StatSession(server.Url, "sytarex", false, "retried", "io");
            Assert.True(Until(() => server.Requests.Any()));
        }
        finally
        {
            Directory.Delete(Application.persistentDataPath, true);
            (Application.persistentDataPath, CultureInfo.CurrentCulture) = (persistent, culture);
        }
        var (path, body) = Assert.Single(server.Requests);
        var batch = HttpUtility.ParseQueryString(body)["batchParams"];
        Assert.Equal("/sytarex/user", path);
        Assert.Contains("action=register", batch);
        Assert.Contains("userId=retried", batch);
        Assert.Contains("usd_amount=1.99#is#currency=EUR#is#currency_amount=1.50", batch);

        // the server fails the sync: the loading goes on with the progress as it was, and the next change is sent again
        var progress = NewSession().PlayerProgress;
        server.Status = 500;
        GameServer.Config.Config.synchro = server.Url;
        progress.facebookID = "fb1";
        var finished = 0;
        Action onFinished = () => finished++;
        try
        {
            PlayerProgress.StateChanged();
            PlayerProgressSynchronizer.AddSyncFinishedListener(onFinished); // after: earlier sessions' syncs end at once
            Assert.True(Until(() => finished > 0));
            PlayerProgress.StateChanged();
            Assert.True(Until(() => server.Requests.Count == 3));
        }
        finally
        {
            PlayerProgressSynchronizer.RemoveSyncFinishedListener(onFinished);
            progress.facebookID = "";
            ServerConfig.Erase();
        }
        Assert.Equal(0, progress.syncIndex);
    }

    [Fact]
    public void APaidPurchaseIsVerifiedByTheServerAndReportedToAnalytics()
    {
        var session = NewSession();
        session.BGSEventDispatcher.InitDataDependantStatManagers();
        using var server = new LocalServer { Answer = "ok" };
        GameServer.Config.Config.verification = server.Url + "/verification";
        var catalog = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(catalog, "IAPProductCatalog.json"), "{ products: [ { id: 'rubies.pile.ios', type: 0 } ] }");
        var (resources, platform) = (Resources.Root, Application.platform);
        var logged = UnityAnalytics.StandInLog.Count;
        string Reported() => UnityAnalytics.StandInLog.Skip(logged).SingleOrDefault(e => e.StartsWith("SuccessfullPurchaseEvent"));
        Resources.Root = catalog;
        Application.platform = RuntimePlatform.IPhonePlayer;
        UnityPurchasing.TestPurchasesSucceed = true;
        try
        {
            session.SetInAppPurchaseGameManager();
            EngineLoop.Frame();
            session.InAppGameManager.Purchase(new PurchaseInfo_Bank(session.GameData.GetInAppProductTemplate("pile"), "default"));
            Assert.True(Until(() => Reported() != null));
        }
        finally
        {
            UnityPurchasing.TestPurchasesSucceed = false;
            (Resources.Root, Application.platform) = (resources, platform);
            Directory.Delete(catalog, true);
            ServerConfig.Erase();
        }

        var form = HttpUtility.ParseQueryString(Assert.Single(server.Requests).Body);
        Assert.Equal(("player", "io", "true"), (form["userID"], form["sn"], form["initial"]));
        Assert.Contains("ThisIsFakeReceiptData", form["data"]);
        Assert.Contains("USDPrice=1.99", Reported());
        Assert.Contains("ProductID=rubies.pile.ios", Reported());
    }

    [Fact]
    public void OnAnIPhoneADeeplinkIsTrackedWithTheAdvertisingIdOnceBothHaveCome()
    {
        var stats = new Analytics.Managers.StatsManager(NewSession());
        var (console, sent, platform) = (Console.Out, new StringWriter(), Application.platform);
        Console.SetOut(sent);
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            stats.TrackDeeplink("match3://gift");
            stats.OnAdvertisingIdGot("ifa-1", true, null);
        }
        finally
        {
            Application.platform = platform;
            Console.SetOut(console);
        }

        Assert.Contains("\"action\":\"track_deeplink_io\",\"deeplink\":\"match3://gift\",\"ifa\":\"ifa-1\"", sent.ToString());
    }

    [Fact]
    public void AnAnalyticsSaveAskedForWhileTheLastOneRunsIsMadeASecondLater()
    {
        CallLaterBatcher batcher = null;
        var saves = 0;
        batcher = new CallLaterBatcher(() => { if (++saves == 1) batcher.CallLater(); });

        batcher.CallLater();
        EngineLoop.RunFor(1.1f);
        EngineLoop.RunFor(1.1f);

        Assert.Equal(2, saves);
    }

    [Fact]
    public void TheTermsAreAskedUntilThePlayerAcceptsThemAndTheAcceptanceIsSavedWithTheProgress()
    {
        var session = NewSession();
        LocaleManager.Initialize(Language.EN, null);
        var (console, shown) = (Console.Out, new StringWriter());
        Console.SetOut(shown);
        try
        {
            GdprManager.TryShow(session);
            session.CommandProcessor.Execute(new SetGDPRStateCommand(true)); // the popup's accept
            GdprManager.TryShow(session);
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Single(shown.ToString().Split('\n'), line => line.StartsWith("MNPopup"));
        var saved = PlayerProgress.Deserialize(FileStorageUtils.LoadTextFile(Constants.PlayerProgressPath).Decrypt());
        Assert.True(GdprManager.IsAccepted(saved));
    }

    /// Runs frames (with a short real pause for the answers on real HTTP) until done, at most the given count.
    static bool Until(Func<bool> done, int frames = 3000)
    {
        for (var i = 0; i < frames && !done(); i++)
        {
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        return done();
    }
}

/// A local HTTP server on a free port of 127.0.0.1: notes each request's path and body and answers with Status and Answer.
class LocalServer : IDisposable
{
    readonly HttpListener _listener = new HttpListener();
    public readonly ConcurrentQueue<(string Path, string Body)> Requests = new ConcurrentQueue<(string, string)>();
    public readonly string Url = FreeAddress();
    public int Status = 200;
    public string Answer = "";

    public LocalServer()
    {
        _listener.Prefixes.Add(Url + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    /// The address of a port of 127.0.0.1 where nothing listens.
    public static string FreeAddress()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port;
    }

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            Requests.Enqueue((context.Request.Url.AbsolutePath, new StreamReader(context.Request.InputStream).ReadToEnd()));
            context.Response.StatusCode = Status;
            context.Response.Close(Encoding.UTF8.GetBytes(Answer), false);
        }
    }

    public void Dispose() => _listener.Close();
}
