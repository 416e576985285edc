using System;
using System.Collections.Generic;
using System.IO;
using Events.UIEvents;
using Loading;
using Match3;
using Newtonsoft.Json.Linq;
using UI.OutOfMovesUI;
using UnityEngine;
using Utils;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using Xunit;

/// Tests on a game session joined as the loading states join it; each ends with the game's clock and UI events reset.
public abstract class SessionTest : EngineTest, IDisposable
{
    const string Data = @"{
        GameSettingsTemplates: [ { GameSettingId: 'InitialRubyCount', Value: '10' }, { GameSettingId: 'InitialTrickHummerCount', Value: '1' } ],
        ItemTemplates: [ { Id: 'ruby', Name: 'ruby', Icon: 'ruby' }, { Id: 'trickHummer', Name: 'hammer', Icon: 'hammer' } ],
        InAppProductTemplates: [ { Id: 'pile', Name: 'pile', Price: 1.99, Icon: 'pile', ProductId: 'rubies.pile', Type: 'Bank', Rewards: 'Item=ruby=100' } ],
        ConvertingOffersContainer: [ { entry: ""{ Config: { secondsFromLastPayment: 100, minLvlForStarterPackSpecialTrigger: 5 },
            ConvertingOfferTemplates: [ { id: 'starter', durationSeconds: 3600, inAppTemplateId: 'pile', oldInAppTemplateId: 'pile', isStarterPack: true } ] }"" } ],
        ShopOfferTemplates: [ { Id: 'hammers', Type: 'Trick', Price: 'ruby=6', Rewards: 'Item=trickHummer=3' } ],
        AirBalloonSettingsTemplates: [ { AirBalloonSettingId: 'MinLvl', Value: '30' }, { AirBalloonSettingId: 'LosesInRowToDecrementDifficulty', Value: '3' },
            { AirBalloonSettingId: 'Reward_UnlimLivesSeconds', Value: '60' }, { AirBalloonSettingId: 'Reward_Ruby', Value: '5' } ]
    }";

    /// Analytics, game data read from JSON, a new player's progress, commands, the in-app manager, the levels, a state.
    protected static GameSession NewSession(string moreData = "{}")
    {
        var json = new JObject();
        foreach (var field in typeof(SerializableGameData).GetFields()) json[field.Name] = new JArray();
        json.Merge(JObject.Parse(Data));
        json.Merge(JObject.Parse(moreData));
        UIEventManager.Dispose();
        var session = new GameSession(null, new LoadingParameters());
        session.InitializeBGS();
        session.SetGameData(json.ToString().Deserialize<SerializableGameData>());
        session.SetPlayerProgress(new PlayerProgress("player", session.GameData));
        session.BGSEventDispatcher.InitDataDependantStatManagers();
        session.SetCommandProcessor();
        session.SetInAppPurchaseGameManager();
        session.SetMatch3Levels(new Match3LevelsProvider(new List<Match3LevelData> { new Match3LevelData(new Match3Level()) }));
        session.FSM.SetState(new ScreenlessState(session));
        return session;
    }

    public new void Dispose()
    {
        TimeMachine.Timelapse = 0;
        UIEventManager.Dispose();
        base.Dispose();
    }
}

public class EconomyTests : SessionTest
{
    [Fact]
    public void BuyingAShopOfferSpendsItsPriceAndGivesItsRewardsOnlyWhenThePlayerCanPay()
    {
        var session = NewSession();
        var items = session.PlayerProgress.Items;

        session.CommandProcessor.Execute(new BuyShopOfferCommand(session, "hammers", "shop"));
        Assert.Equal(4, items.GetItemCount("ruby"));
        Assert.Equal(4, items.GetItemCount("trickHummer"));

        session.CommandProcessor.Execute(new BuyShopOfferCommand(session, "hammers", "shop"));
        Assert.Equal(4, items.GetItemCount("ruby"));
        Assert.Equal(4, items.GetItemCount("trickHummer"));
    }

    [Fact]
    public void ATrickSpendsItsItemAndExtraMovesPayTheirPriceOrOpenTheBankWhenRubiesAreShort()
    {
        var session = NewSession(@"{ TrickTemplates: [ { Id: 'trickHummer', ItemId: 'trickHummer', Description: 'smash', ShopOfferId: 'hammers' } ],
            GameSettingsTemplates: [ { GameSettingId: 'ExtraTurnsInMatch3Price', Value: '9' } ] }");
        var items = session.PlayerProgress.Items;
        var level = session.Match3ContextKeeper.CreateContext(Match3ContextType.Saga);

        // the hammer as TrickManager runs it on a chip: its one item is spent; with none left it is refused
        session.CommandProcessor.Execute(new UseTrickCommand("trickHummer", false, level));
        session.CommandProcessor.Execute(new UseTrickCommand("trickHummer", false, level));
        Assert.Equal(0, items.GetItemCount("trickHummer"));

        // the first extra moves as OutOfMovesUI buys them (its checks, then the command; the board is not built here)
        var buy = new BuyExtraTurnsCommand(session, 0, "moar");
        Assert.DoesNotContain(RequirementCheckResult.NotEnoughItems, buy.CheckPreconditions(session.GameData, session.PlayerProgress));
        session.CommandProcessor.Execute(buy);
        Assert.Equal(1, items.GetItemCount("ruby"));

        // the screen's buy button with one ruby left: the bank opens instead and nothing is paid
        var bank = new List<UIEventBase>();
        UIEventManager.AddListener(new UIEventManager.SingleEventListener(typeof(OpenBankWindowEvent), bank.Add));
        var ui = new GameObject("outOfMoves").AddComponent<OutOfMovesUI>();
        ui.SetGameSession(session);
        ui.OnClickBuy();
        Assert.Single(bank);
        Assert.Equal(1, items.GetItemCount("ruby"));
    }

    [Fact]
    public void ThePlayersRubyABTestSetsTheInitialRubiesAndNoOtherSetting()
    {
        var session = NewSession("{ ABTests: [ { TestID: 'Crystals_dec_2018', EntryID: 'more', Active: 1, Weight: 1, Config: '{ initialRubyCount: \\'70\\' }' } ] }");
        session.PlayerProgress.ProcessABTests();

        Assert.Equal("70", session.GameData.GetGameSetting(GameSettingId.InitialRubyCount));
        Assert.Equal("1", session.GameData.GetGameSetting(GameSettingId.InitialTrickHummerCount));
    }

    [Fact]
    public void TheStarterPackIsOfferedOnceFromItsLevelToPlayersWhoHaveNotPaidLately()
    {
        var session = NewSession();
        session.InitManifestManager();
        var progress = session.PlayerProgress;
        var offers = progress.ConvertingOfferState;
        progress.Match3ProgressState.currentLevelIndex = 4;
        offers.ShouldOpenWindowOnTownEnter();
        Assert.Null(offers.curOffer_new);

        progress.Match3ProgressState.currentLevelIndex = 5;
        progress.TimeInGame = 1000;
        session.CommandProcessor.Execute(new InAppPurchaseCommand("pile", null));
        progress.TimeInGame = 1600; // the content server is told the game time since the payment
        Assert.Equal("600", session.LCHelper.GenerateRequestParameters()["payment_game_time"]);
        offers.ShouldOpenWindowOnTownEnter();
        Assert.Null(offers.curOffer_new);

        TimeMachine.Timelapse = 101;
        offers.ShouldOpenWindowOnTownEnter();
        Assert.Equal("starter", offers.curOffer_new?.templateId);
        Assert.True(offers.HaveActiveOffer());

        TimeMachine.Timelapse += 3601;
        offers.ShouldOpenWindowOnTownEnter();
        Assert.False(offers.HaveActiveOffer());
    }
}

/// A game state for a session without scenes: it opens no windows (their handlers need scenes) and notes what it would show.
class ScreenlessState : GameStateBase
{
    public readonly List<string> NoInternet = new List<string>();

    public ScreenlessState(GameSession session) : base(session) { }

    public override void OnEnter() { }
    public override void OnUpdate() { }
    public override void OnExit() { }
    protected override void OnUiEvent(UIEventBase e) { }
    public override void ShowNoInternet(string reason) => NoInternet.Add(reason);
}
