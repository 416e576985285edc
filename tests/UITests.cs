using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Events.UIEvents;
using TMPro;
using UI;
using UI.Bank;
using UI.Bank.BankUI;
using UI.Common.Buttons;
using UI.Common.DebugMenu;
using UI.GetLivesUI;
using UI.Profile.Avatar;
using UI.SettingsUI;
using UI.Widgets.Lives;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Xunit;

/// Screens built as their prefabs would hold them: child objects for the serialized fields they read.
public class UITests : SessionTest
{
    [Fact]
    public void TheLivesWidgetShowsTheCountAndCountsDownToTheNextLifeAsFramesPass()
    {
        var lives = NewSession().PlayerProgress.LivesState;
        var widget = new GameObject("lives").AddComponent<LifeWidgetUI>();
        widget.Count = Child<TextMeshProUGUI>(widget, "count");
        widget.TimerLocalizer = Localized(widget);
        Set(widget, "_liveInfinity", new GameObject("infinity"));
        Set(widget, "_livesAmount", new GameObject("amount"));
        widget.Initialize(null, lives);
        Assert.Equal("live_panel.full", widget.TimerLocalizer.Key);

        lives.RemoveOneLife();
        Assert.Equal("4", widget.Count.text);
        Assert.StartsWith("00:29:5", Text(widget.TimerLocalizer));

        TimeMachine.Timelapse = 600;
        EngineLoop.RunFor(1.1f);
        Assert.StartsWith("00:19:5", Text(widget.TimerLocalizer));

        TimeMachine.Timelapse = Constants.SecondsForRefillOneLife;
        EngineLoop.RunFor(1.1f);
        Assert.Equal("5", widget.Count.text);
        Assert.Equal("live_panel.full", widget.TimerLocalizer.Key);
    }

    [Fact]
    public void BuyingALifeRunsTheShopCommandOrOpensTheBankWhenRubiesAreShort()
    {
        var session = NewSession(@"{ ShopOfferTemplates: [ { Id: 'live1ShopOffer', Type: 'Lives', Price: 'ruby=6', Rewards: 'Life=life=1' },
            { Id: 'live2ShopOffer', Type: 'Lives', Price: 'ruby=15', Rewards: 'Life=life=5' } ] }");
        var lives = session.PlayerProgress.LivesState;
        var bank = new List<UIEventBase>();
        UIEventManager.AddListener(new UIEventManager.SingleEventListener(typeof(OpenBankWindowEvent), bank.Add));
        var ui = new GameObject("getLives").AddComponent<GetLivesUI>();
        var buy = Child<Button>(ui, "OnBuyClick");
        Set(ui, "_livesCount", Child<TextMeshProUGUI>(ui, "count"));
        Set(ui, "_timerLocalizer", Localized(ui));
        Set(ui, "go_BuyBtnNormalRoot", new GameObject("normal"));
        Set(ui, "go_BuyBtnAdRoot", new GameObject("ad"));
        ui.SetGameSession(session);

        lives.RemoveOneLife();
        ui.Initialize(lives).ShowWindow();
        buy.onClick.Invoke();
        Assert.Equal(5, lives.GetCurrentLives());
        Assert.Equal(4, session.PlayerProgress.Items.GetItemCount("ruby"));
        Assert.Equal(UiBase.UIBaseState.Hidden, ui.State);
        Assert.Empty(bank);

        EngineLoop.RunFor(1.1f);
        lives.Remove(Constants.MaxLives);
        ui.Initialize(lives).ShowWindow();
        buy.onClick.Invoke();
        Assert.Single(bank);
        Assert.Equal(0, lives.GetCurrentLives());
        Assert.Equal(4, session.PlayerProgress.Items.GetItemCount("ruby"));
    }

    [Fact]
    public void TheBankShowsTheStoresProductsAndAPurchaseThatBillingRefusesGivesNothingAndKeepsItOpen()
    {
        var session = NewSession();
        var catalog = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(catalog, "IAPProductCatalog.json"), "{ products: [ { id: 'rubies.pile', type: 0 } ] }");
        var resources = Resources.Root;
        var platform = Application.platform;
        Resources.Root = catalog;
        Application.platform = RuntimePlatform.Android;
        try
        {
            session.SetInAppPurchaseGameManager();
            EngineLoop.Frame();
            var ui = new GameObject("bank").AddComponent<BankUI>();
            var element = Child<BankElement>(ui, "pile");
            element.Value = Child<TextMeshProUGUI>(element, "value");
            element.NewValue = Child<TextMeshProUGUI>(element, "new");
            element.CrosedValue = Child<TextMeshProUGUI>(element, "crossed");
            element.Popular = new GameObject("popular");
            element.BestValue = new GameObject("best");
            element.Icon = Child<Image>(element, "icon");
            element.Atlas = new UnityEngine.U2D.SpriteAtlas();
            element.Button = Child<ButtonComponentProxy>(element, "buy");
            var prefab = new GameObject("button");
            prefab.AddComponent<Button>();
            prefab.AddComponent<ButtonComponent>();
            Set(element.Button, "_prefab", prefab);
            ui.Elements.Add(element);
            ui.SetGameSession(session);

            var finished = new List<bool>();
            UIEventManager.AddListener(new UIEventManager.SingleEventListener(typeof(InAppPurchaseFinishedEvent), e => finished.Add(((InAppPurchaseFinishedEvent)e).IsSuccess)));
            ui.Initialize(false).ShowWindow();
            Assert.Equal("100", element.Value.text);

            element.Button.Component.GetButton().onClick.Invoke();
            EngineLoop.Frame();
            Assert.Equal(new[] { false }, finished);
            Assert.Equal(10, session.PlayerProgress.Items.GetItemCount("ruby"));
            Assert.Empty(session.PlayerProgress.lastPurchaseInfos);
            Assert.Equal(new[] { NoInternetEvent.PURCHASE_UNSUCCESSFULL_REASON }, ((ScreenlessState)session.FSM.State).NoInternet);
            Assert.Contains(ui, UiManager.GetRealVisible());
        }
        finally
        {
            Resources.Root = resources;
            Application.platform = platform;
            Directory.Delete(catalog, true);
        }
    }

    [Fact]
    public void TheDebugMenusLivesPanelTakesALifeFromTheSessionAndSavesTheProgress()
    {
        var session = NewSession();
        var persistent = Application.persistentDataPath;
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var view = new GameObject("debug").AddComponent<DebugMenuView>();
            view.Toggle = Child<Button>(view, "toggle");
            view.Container = new GameObject("container");
            view.Container.transform.SetParent(view.transform);
            var panel = Child<LivesDebugPanel>(view.Container.transform, "lives");
            view.Panels.Add(panel);
            view.SetGameSession(session);
            view.Initialize();
            view.ToggleActivity();

            panel.Remove();
            var saved = PlayerProgress.Deserialize(File.ReadAllText(Constants.PlayerProgressPath).Decrypt());
            Assert.Equal(4, session.PlayerProgress.LivesState.GetCurrentLives());
            Assert.Equal(4, saved.LivesState.GetCurrentLives());
        }
        finally
        {
            Directory.Delete(Application.persistentDataPath, true);
            Application.persistentDataPath = persistent;
        }
    }

    [Fact]
    public void TheSettingsTogglesSaveSoundAndMusicAndReachTheSoundControllerAndALanguageChangeChangesTheTexts()
    {
        var session = NewSession();
        var persistent = Application.persistentDataPath;
        var provider = LocalizedTextModule.LocalizationProvider;
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        try
        {
            File.WriteAllText(Constants.GetLocalLocalizationFilePath(Language.EN), "popup.settings.title = Settings");
            File.WriteAllText(Constants.GetLocalLocalizationFilePath(Language.DE), "popup.settings.title = Einstellungen");
            LocaleManager.Initialize(Language.EN, null);
            LocalizedTextModule.LocalizationProvider = LocaleManager.Instance;
            session.InitSoundController();
            session.SoundController.LoadValues(session);

            var ui = new GameObject("settings").AddComponent<SettingsUI>();
            ToggleButton Toggle(string name)
            {
                var toggle = Child<ToggleButton>(ui, name);
                toggle.Button = toggle.gameObject.AddComponent<Button>();
                toggle.EnabledState = new GameObject("on");
                toggle.DisabledState = new GameObject("off");
                return toggle;
            }
            ui.SoundButton = Toggle("sound");
            ui.MusicButton = Toggle("music");
            ui.InfoText = Child<TextMeshProUGUI>(ui, "info");
            ui.AvatarIcon = Child<Image>(ui, "avatar");
            ui.AvatarView = Child<AvatarView>(ui, "view");
            ui.AvatarViewFB = Child<AvatarViewFB>(ui, "viewFB");
            var title = Localized(ui);
            title.Key = "popup.settings.title";
            ui.gameObject.SetActive(false); // as the UI manager keeps a screen until it is shown
            ui.SetGameSession(session);
            ui.Initialize().ShowWindow();
            Assert.Equal("SETTINGS", Text(title));

            ui.SoundButton.Button.onClick.Invoke();
            ui.MusicButton.Button.onClick.Invoke();
            var saved = PlayerProgress.Deserialize(File.ReadAllText(Constants.PlayerProgressPath).Decrypt()).SettingsState;
            Assert.False(saved.Sound || saved.Music || session.PlayerProgress.SettingsState.Sound || session.PlayerProgress.SettingsState.Music);
            Assert.False(session.SoundController.CanPlaySounds || session.SoundController.CanPlayMusic);
            Assert.True(ui.SoundButton.DisabledState.activeSelf && ui.MusicButton.DisabledState.activeSelf);

            ui.SoundButton.Button.onClick.Invoke();
            Assert.True(session.PlayerProgress.SettingsState.Sound && session.SoundController.CanPlaySounds);

            LocaleManager.Instance.SetLanguage(Language.DE);
            Assert.Equal("EINSTELLUNGEN", Text(title));
        }
        finally
        {
            LocaleManager.Instance.Dispose();
            LocalizedTextModule.LocalizationProvider = provider;
            Directory.Delete(Application.persistentDataPath, true);
            Application.persistentDataPath = persistent;
        }
    }

    internal static T Child<T>(Component parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    /// A text with its localizer, linked as the editor links it when the module is added and validated.
    internal static LocalizedTextModule Localized(Component parent)
    {
        var text = Child<TextMeshProUGUI>(parent, "timer");
        var module = text.gameObject.AddComponent<LocalizedTextModule>();
        module.Reset();
        module.OnValidate();
        return module;
    }

    internal static string Text(LocalizedTextModule module) => module.GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void AnAnimatedWindowBlocksInputWhileItTweensAndGivesItBackOnceShownAndOnceClosed()
    {
        var session = NewSession();
        session.InitSoundController();
        var input = new GameObject("events").AddComponent<UnityEngine.EventSystems.EventSystem>();
        var windows = new GameObject("windows").AddComponent<WindowsContainer>();
        var prefab = new GameObject("ExitLevelUI").AddComponent<UI.ExitLevelUI.ExitLevelUI>();
        prefab.gameObject.AddComponent<GuiGraphicRaycaster>();
        Set(prefab, "_panelRoot", Child<RectTransform>(prefab, "Panel"));
        Set(prefab, "_animators", new WindowUIBaseAnimators {
            ShowAnimatorBehavior = ScriptableObject.CreateInstance<UI.UIAnimatorBehavior.UIAnimatorBehaviorBottomToCenter>(),
            HideAnimatorBehavior = ScriptableObject.CreateInstance<UI.UIAnimatorBehavior.UIAnimatorBehaviorCenterToBottom>() });
        windows.Prefabs.Add(prefab);
        EventSystemController.ResetBlockers();

        // as Match3ContextBase.OpenExitLevelPopup opens it, then its "no" button
        var window = UiManager.GetOrCreateUi<UI.ExitLevelUI.ExitLevelUI>(session);
        window.Initialize().ShowWindow();
        Assert.False(EventSystemController.IsActiveAndEnabled);
        EngineLoop.RunFor(1f);
        Assert.True(EventSystemController.IsActiveAndEnabled);
        window.OnNoClick();
        Assert.False(EventSystemController.IsActiveAndEnabled);
        EngineLoop.RunFor(1f);
        Assert.True(EventSystemController.IsActiveAndEnabled);
        Assert.False(UiManager.IsTypeVisible<UI.ExitLevelUI.ExitLevelUI>(false));

        // a state change drops the blockers mid-tween; the tween's end takes none below zero, so the next one blocks
        window.ShowWindow();
        session.FSM.SetState(new ScreenlessState(session));
        EngineLoop.RunFor(1f);
        window.Close();
        Assert.False(input.enabled);
    }

    /// Sets a private serialized field, as the engine's serializer does from the prefab.
    internal static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (info != null) { info.SetValue(target, value); return; }
        }
        throw new MissingFieldException(field);
    }
}
