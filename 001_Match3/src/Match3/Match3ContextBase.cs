using System;
using System.Collections.Generic;
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.Core;
using UI.ExitLevelUI;
using UI.ExitLevelUI.DefeatUI;
using UI.LevelLoadingUI;
using UI.OutOfMovesUI;
using UI.RestartLevelUI;
using UI.ThanksGivingUI;
using UI.BoostersUI;
using Utils;
using Welrafen.MCMU.GD;
using SelectLevelUI = UI.SelectLevelUI.SelectLevelUI;

namespace Match3
{
    /// <summary>
    /// Всё, чем один вид игры (сага, воздушный шар, история, экспедиция, редактор) отличается для уровня три-в-ряд:
    /// какой уровень, чьи жизни, какие окна и куда выходить после уровня.
    /// </summary>
    public class Match3ContextBase
    {
        protected readonly GameSession GameSession;
        private bool _levelStartedWithInfiniteLives;

        public Match3LevelStructure LevelStructure { get; }
        public Match3ContextType Type { get; }
        public Guid GameID { get; private set; } = Guid.NewGuid();
        public Action OnStartMatch3Command { get; }

        public Match3ContextBase(GameSession session, Match3LevelStructure levelStructure, Match3ContextType type)
        {
            GameSession = session;
            LevelStructure = levelStructure;
            Type = type;
            LevelStructure?.SetContextType(type);
            OnStartMatch3Command = () =>
            {
                GameID = Guid.NewGuid();
                _levelStartedWithInfiniteLives = GetLivesState().LivesState.IsInfiniteLives();
                if (Type == Match3ContextType.AirBalloon)
                    GameSession.PlayerProgress.AirBalloonState.OnStartLevel();
            };
        }

        #region level and rules

        public virtual int LevelIndInProgress
        {
            get
            {
                switch (Type)
                {
                    case Match3ContextType.Saga:
                        return GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
                    case Match3ContextType.AirBalloon:
                        return GameSession.PlayerProgress.AirBalloonState.GetSelectedLevel();
                    default:
                        return LevelStructure.GetLevelInd();
                }
            }
        }

        public int LevelNumInProgress => LevelIndInProgress + 1;

        // жизнь тратится за проигрыш в сюжете, истории и экспедиции; бонусный уровень и редактор даром
        public virtual bool SpendLive => Type != Match3ContextType.AirBalloon && Type != Match3ContextType.LevelEditor;

        public bool CanUseFreeBoosters => Type == Match3ContextType.Saga || Type == Match3ContextType.Story;

        public bool CanShowBoostersTutorial => Type == Match3ContextType.Saga;

        public bool CanShowTutorialOnLevel => Type == Match3ContextType.Saga;

        public bool CanSuggestBoosters => Type == Match3ContextType.Saga;

        public bool AnimateLevelsInSelectLevelUI => Type == Match3ContextType.Saga;

        public virtual StateAdapter GetLivesState()
        {
            return new StateAdapter(GameSession, GameSession.PlayerProgress.LivesState);
        }

        public bool IsLevelStartedWithInfiniteLives()
        {
            return _levelStartedWithInfiniteLives;
        }

        // бонусный уровень воздушного шара играется один раз
        public bool CanReplayLevel()
        {
            return Type != Match3ContextType.AirBalloon;
        }

        public bool CanShowAirBalloonWarning()
        {
            return Type == Match3ContextType.AirBalloon && !GameSession.PlayerProgress.AirBalloonState.IsPremium();
        }

        public virtual StartBoosterTemplate GetStartBoosterTemplate(StartBoosterType boosterType)
        {
            return GameSession.GameData.GetBoosterTemplate(boosterType);
        }

        public T GetActiveContentModel<T>(Func<T, bool> predicate = null) where T : LCModel
        {
            return GameSession.ContentManager?.GetModel(predicate);
        }

        public List<T> GetActiveContentModels<T>(Func<T, bool> predicate = null) where T : LCModel
        {
            return GameSession.ContentManager != null ? GameSession.ContentManager.GetModels(predicate) : new List<T>();
        }

        /// <summary> С какого уровня показывать ряд уровней в окне выбора и какой из них текущий </summary>
        public virtual (int from, int current) GetLevelIndicesForSelectLevelUI(bool previousLevel)
        {
            int current = Math.Max(0, LevelIndInProgress - (previousLevel ? 1 : 0));
            if (Type != Match3ContextType.Saga)
                return (current, current);
            // ряд из десяти кнопок здания, в котором текущий уровень; на кнопках номера уровней (с единицы)
            int from = Weldavo.Core.Singleton.SOSingleton<Town.Management.WorldsMapping>.Instance.GetLastLevelIndexInBuilding(current) - 8;
            return (from, current);
        }

        public virtual LogicProcessBase GetStartLevelProcess()
        {
            return new StartGame_LogicProcess(GameSession);
        }

        #endregion

        #region scenes and resources

        public virtual string GetMatch3BackgroundPath()
        {
            // the saga's old names share its value: its name is said outright, not left to the enum's ToString
            var name = Type == Match3ContextType.Saga ? nameof(Match3ContextType.Saga) : Type.ToString();
            return "Assets/Prefabs/Match3/Backgrounds/PREF_Match3Background_" + name + ".prefab";
        }

        public virtual string GetMatch3ResourcesKeeperScene()
        {
            return "Match3ResourcesKeeper";
        }

        public virtual string GetMatch3PrewarmWindowsContainerScene()
        {
            return "Match3WindowsContainer";
        }

        public virtual UIPrewarmContainer GetMatch3PrewarmContainer()
        {
            UIPrewarmContainer container = new UIPrewarmContainer();
            container.Prewarm<Match3MainUI>();
            container.Prewarm<OutOfMovesUI>();
            container.Prewarm<SelectLevelUI>();
            container.Prewarm<UI.VictoryUI.VictoryUI>();
            container.Prewarm<DefeatUI>();
            container.Prewarm<ExitLevelUI>();
            container.Prewarm<RestartLevelUI>();
            container.Prewarm<BoostersUI>();
            return container;
        }

        public virtual void CreateMatch3HUD(Action<Match3MainUI> onCreated)
        {
            onCreated.CallSafe(UiManager.GetOrCreateUi<Match3MainUI>(GameSession));
        }

        #endregion

        #region flow

        public virtual void OpenSelectLevel(OpenSelectLevelEvent e)
        {
            var (from, current) = GetLevelIndicesForSelectLevelUI(false);
            e.TrySetLevels(current, from);
            UiManager.GetOrCreateUi<SelectLevelUI>(GameSession)
                .Initialize(e.Current.Value, e.From.Value, this, e.boosterToSelect, e.showChestReward).ShowWindow();
        }

        public virtual void EnterMatch3(StartBoostersInfo startBoosters)
        {
            GameSession.FSM.SetState(new LevelLoaderState(GameSession,
                new Match3PrewarmState(UIPath.FromType<LevelLoadingUI>(), GameSession, this, startBoosters), "Match3Scene", false, true));
        }

        public virtual void ExitMatch3()
        {
            GameSession.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession), "TownScene", false, true));
        }

        public virtual void OpenLevelGoalsPopup(Action<UiBase> onOpened)
        {
            var ui = UiManager.GetOrCreateUi<UI.LevelGoalsUI.LevelGoalsUI>(GameSession);
            ui.Initialize().ShowWindow();
            onOpened.CallSafe(ui);
        }

        public virtual void OpenOutOfMovesUI(DefeatReason reason, int continuedTimes, int continuedByAdTimes)
        {
            UiManager.GetOrCreateUi<OutOfMovesUI>(GameSession)
                .Initialize(this, reason, continuedTimes, continuedByAdTimes, Type == Match3ContextType.AirBalloon).ShowWindow();
        }

        public virtual void OpenVictoryUI()
        {
            UiManager.GetOrCreateUi<UI.VictoryUI.VictoryUI>(GameSession).Initialize(this).ShowWindow();
        }

        public virtual void OnGameLoose(Action onClosed)
        {
            UiManager.GetOrCreateUi<DefeatUI>(GameSession).Initialize(onClosed).ShowWindow();
        }

        public virtual void OnBuyExtraTurns()
        {
            if (Type == Match3ContextType.AirBalloon)
                GameSession.PlayerProgress.AirBalloonState.SendAnalyticsEvent("EXTRA_MOVES_BOUGHT", LevelNumInProgress.ToString());
        }

        public virtual void OpenExitLevelPopup()
        {
            UiManager.GetOrCreateUi<ExitLevelUI>(GameSession).Initialize().ShowWindow();
        }

        public virtual void OpenRestartLevelPopup()
        {
            UiManager.GetOrCreateUi<RestartLevelUI>(GameSession).Initialize().ShowWindow();
        }

        public virtual void OpenBuyBoosterPopup(TrickTemplate template, Action closed)
        {
            var ui = UiManager.GetOrCreateUi<BuyTrickUI>(GameSession);
            ui.Initialize(template, closed);
            ui.Show();
        }

        public virtual void OpenBuyBoosterPopup(StartBoosterTemplate template, Action closed)
        {
            var ui = UiManager.GetOrCreateUi<BoostersUI>(GameSession);
            ui.Initialize(template, closed);
            ui.ShowWindow();
        }

        public virtual void ShowThanksGiving(Action complete)
        {
            UiManager.GetOrCreateUi<ThanksGivingUI>(GameSession).Initialize(complete).InstantShow();
        }

        public virtual void PlayOpenSound()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui, 1f));
        }

        public virtual void PlayCloseSound()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.close, 1f));
        }

        public virtual void PlayButtonSound()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1f));
        }

        #endregion
    }
}
