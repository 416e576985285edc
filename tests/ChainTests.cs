using System.Collections.Generic;
using System.IO;
using System.Linq;
using Comics;
using Configs;
using EventHandlers;
using Events.UIEvents;
using Events.UIEvents.Town;
using SelfOrderableEventChain;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Sorting;
using SelfOrderableEventChain.Table;
using UI;
using UI.ComicsPlayerUI;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class ChainTests : SessionTest
{
    [Fact]
    public void EntriesRunInTheTablesOrderAndUnlistedOnesGoLast()
    {
        var table = new OrderTable(new List<ChainConfig.ChainElement>
        {
            new ChainConfig.ChainElement { Entry = ChainEntryId.dialogue_INITIAL },
            new ChainConfig.ChainElement { Entry = ChainEntryId.popup_START_LEVEL },
        });
        var entries = new List<ChainEntryBase> { new FortuneWheelTutorialChainEntry(), new StartLevel(), new DialogueInitial() };

        var sorted = new ChainSorter(table).Sort(entries);

        Assert.Equal(new[] { ChainEntryId.dialogue_INITIAL, ChainEntryId.popup_START_LEVEL, ChainEntryId.tutorial_FORTUNE_WHEEL },
            sorted.Select(e => e.Id).ToArray());
    }

    [Fact]
    public void TheInitialComicsPausesAtEachPagesEndGoesOnWithNextAndAtItsEndIsMarkedSeenAndTheChainGoesOn()
    {
        var session = NewSession();
        session.InitSoundController();
        session.Config = Resources.Load<ClientConfig>("ClientConfig");
        Assert.Null(UiManager.GetUI<ComicsPlayerUI>()); // the UI manager starts with the shipped event system
        var resources = Resources.Root;
        Resources.Root = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // the comic book's prefab: a timeline player of two pages, a second each
            Directory.CreateDirectory(Path.Combine(Resources.Root, "Comics"));
            File.WriteAllText(Path.Combine(Resources.Root, "Comics", "Comics_world_1.prefab"), "");
            var book = Resources.Load<GameObject>("Comics/Comics_world_1").AddComponent<ComicsTimelinePlayer>();
            book.Director = book.gameObject.AddComponent<PlayableDirector>();
            book.ComicsScaler = new ComicsScaler { Wide = new ComicsScaler.ComicsElementScalerData(), Tight = new ComicsScaler.ComicsElementScalerData() };
            var timings = ScriptableObject.CreateInstance<ComicsTimelinePlayerTimings>();
            timings.Parts.Add(new ComicsTimelinePlayerTimings.Part { StartTime = 0, EndTime = 1 });
            timings.Parts.Add(new ComicsTimelinePlayerTimings.Part { StartTime = 1, EndTime = 2 });
            UITests.Set(book, "_timings", timings);

            // the player's screen, in the loading scene's windows container
            var prefab = new GameObject("comics").AddComponent<ComicsPlayerUI>();
            prefab.gameObject.AddComponent<CanvasGroup>();
            prefab.gameObject.AddComponent<GuiGraphicRaycaster>();
            UITests.Set(prefab, "_canvasScaler", prefab.gameObject.AddComponent<CanvasScaler>());
            UITests.Set(prefab, "_root", UITests.Child<RectTransform>(prefab, "root"));
            UITests.Set(prefab, "_continueView", UITests.Child<RectTransform>(prefab, "next").gameObject);
            new GameObject("windows").AddComponent<WindowsContainer>().Prefabs.Add(prefab);

            var selectLevel = new List<UIEventBase>();
            UIEventManager.AddListener(new UIEventManager.SingleEventListener(typeof(OpenSelectLevelEvent), selectLevel.Add));
            UIEventManager.AddListener(new UIEventManager.SingleEventListener(typeof(OpenComicsPlayerUIEvent),
                e => new OpenComicsPlayerUIHandler().Handle(session, (OpenComicsPlayerUIEvent)e)));
            session.EventChainManager.EventsChain.Add(new InitialComics());
            session.EventChainManager.EventsChain.Add(new StartLevel());
            session.EventChainManager.ExecuteChain();

            var screen = UiManager.GetUI<ComicsPlayerUI>();
            var next = screen.transform.Find("next").gameObject;
            Assert.True(screen.IsVisible());
            Assert.False(next.activeSelf);
            EngineLoop.RunFor(1.1f);
            Assert.True(next.activeSelf);

            screen.OnNext();
            Assert.False(next.activeSelf);
            EngineLoop.RunFor(1.1f);
            Assert.True(next.activeSelf);
            Assert.False(session.PlayerProgress.ComicsState.InitialComicsCompleted);
            Assert.Empty(selectLevel);

            screen.OnNext();
            Assert.True(session.PlayerProgress.ComicsState.InitialComicsCompleted);
            Assert.Single(selectLevel);
            Assert.False(session.EventChainManager.Any());
            Assert.Null(UiManager.GetUI<ComicsPlayerUI>());
        }
        finally
        {
            Directory.Delete(Resources.Root, true);
            Resources.Root = resources;
        }
    }
}
