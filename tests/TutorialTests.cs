using System;
using System.Reflection;
using Match3;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Xunit;

public class TutorialTests : SessionTest, IDisposable
{
    public new void Dispose()
    {
        typeof(M3Core).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Utils.Constants.Instance.Match3WithVisual = true;
        UiManager.Dispose();
        base.Dispose();
    }

    [Fact]
    public void OnTheFirstLevelATapOnTheTutorialsTextEndsItsStepAndTheNextMovePlays()
    {
        // the match-3 scene's windows: the overlay's prefab, a button over the screen for the tap and a text bubble
        var prefab = new GameObject("tutorial", typeof(GuiGraphicRaycaster)).AddComponent<TutorialUI>();
        new GameObject("OnClick").AddComponent<Button>().transform.SetParent(prefab.transform);
        var text = new GameObject("bubble").AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(prefab.transform);
        prefab.Bubbles.Add(new TutorialUI.TextBubble { Position = Direction.DOWNRIGHT, Root = text.gameObject, Text = text });
        prefab.gameObject.SetActive(false);
        new GameObject("windows").AddComponent<WindowsContainer>().Prefabs.Add(prefab);
        LocaleManager.Initialize(Language.EN, "tutorial.1.1.1.1.1 = Swap them\ntutorial.1.1.1.1.2 = Collect the pieces");

        // level index 0 of the saga: its tutorial's move swaps (6,2) and (6,3); (2,6) and (2,7) make a line after it
        var core = Match3Tests.Board("0,1,2,3,0,1,2,3", "2,3,0,1,2,3,0,1",
            "0,1,2,3,0,1,2,3", "2,3,0,1,3,2,0,2", "0,1,2,3,0,1,2,3", "2,3,0,1,2,3,0,1", "0,1,2,3,0,1,2,3", "2,2,0,1,2,3,0,1");
        Utils.Constants.Instance.GameLoadType = Utils.GameLoadType.NORMAL;
        var session = NewSession("{ TrickTemplates: [ { Id: 'trickHummer', ItemId: 'trickHummer', Description: 'hammer', " +
            "ShopOfferId: 'hammers' } ] }");
        // the HUD's trick panel, which each tutorial step recounts (the rest of the HUD stays off)
        var hud = new GameObject("hud").AddComponent<Match3MainUI>();
        hud.gameObject.SetActive(false);
        hud.TrickPanelHorizontal = LevelEditorTests.Prefab<Match3TrickPanel>();
        UITests.Set(core, "_gameSession", session);
        UITests.Set(core, "_mainUi", hud);
        UITests.Set(core, "Match3Context",
            session.Match3ContextKeeper.CreateContext((Match3LevelStructure)core.LevelStructure, Match3ContextType.Saga));
        UITests.Set(core, "TutorialManager", new TutorialManager(core.LevelStructure, session));
        for (int i = 0; i < 10; i++) core.FixedUpdate(); // the board settles and the tutorial's first step shows

        Match3Tests.Swap(core, 6, 2, 6, 3);
        Match3Tests.Swap(core, 2, 6, 2, 7);
        Assert.Equal(9, core.TurnsManager.Turns);
        Assert.Equal("COLLECT THE PIECES", UiManager.GetUI<TutorialUI>().Bubbles[0].Text.text);

        UiManager.GetUI<TutorialUI>().GetComponentInChildren<Button>(true).onClick.Invoke();
        Match3Tests.Swap(core, 2, 6, 2, 7);
        Assert.False(core.TutorialManager.IsTutorialActive);
        Assert.Equal(8, core.TurnsManager.Turns);
    }
}
