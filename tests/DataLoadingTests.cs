using System;
using System.IO;
using System.Linq;
using Configs;
using Loading;
using Newtonsoft.Json.Linq;
using SelfOrderableEventChain;
using UnityEngine;
using UnityEngine.SceneManagement;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Xunit;

public class DataLoadingTests : EngineTest
{
    [Fact]
    public void TheLoadingStatesReadTheShippedDataStartAFreshPlayerInTheTownAndTheNextStartFindsItsProgress()
    {
        var persistent = Application.persistentDataPath;
        var folder = Path.Combine(Path.GetTempPath(), "data-loading-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = folder;
        // offline: the loaders give up on the server at once and go on with the shipped copies
        Application.internetReachability = NetworkReachability.NotReachable;
        SceneManager.sceneLoaded += TownTests.TownSceneLoaded;
        try
        {
            GameSession Start()
            {
                var started = new GameSession(Resources.Load<ClientConfig>("ClientConfig"), new LoadingParameters());
                started.InitializeBGS();
                started.FSM.SetState(new DataLoadingState(started, Language.EN));
                for (var i = 0; i < 600 && !(started.FSM.State is TownSupreme); i++)
                {
                    EngineLoop.Frame();
                    started.FSM.Update();
                }
                return started;
            }

            var session = Start();
            Assert.IsType<TownSupreme>(session.FSM.State);
            Assert.True(session.firstSession);
            Assert.Equal("5", session.GameData.GetGameSetting(GameSettingId.MaxLivesCount));
            Assert.Equal("HAMMER", LocaleManager.Instance.GetText("item.trickHummer"));
            Assert.Equal(2, session.Match3LevelsProvider.GetLevelsCount());
            Assert.Equal(20, session.Match3LevelsProvider.GetLevel(0).GetMovesCount());
            Assert.Equal(new[] { 0, 1 }, LevelsLoader.ParseLevels("{\"configs\":[{\"turns\":20,\"index\":0},{\"index\":1}]}").Select(l => l.Index));
            Assert.Equal(50, session.PlayerProgress.Items.GetItemCount("ruby"));
            Assert.Equal(Enum.GetValues<ChainEntryId>(), session.Config.Chain.Entries.Select(e => e.Entry));
            var noConvertingOffers = JObject.Parse(Resources.Load<TextAsset>("EmbeddedGameData").text);
            noConvertingOffers["ConvertingOffersContainer"] = new JArray();
            Assert.NotNull(GameDataFileReader.DeserialiseGameData(noConvertingOffers.ToString()));

            // the next start finds the progress that the first one saved
            session.PlayerProgress.Items.SetDelta("ruby", 5);
            session.PlayerProgress.SavePlayerProgress();
            var next = Start();
            Assert.False(next.firstSession);
            Assert.Equal(55, next.PlayerProgress.Items.GetItemCount("ruby"));
        }
        finally
        {
            SceneManager.sceneLoaded -= TownTests.TownSceneLoaded;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.persistentDataPath = persistent;
            Directory.Delete(folder, true);
        }
    }
}
