/*
 * Loadable-content model for a story. It keeps tutorial flags, completed story levels, saga wins
 * and a rewards count in the base model's data, and it owns the story's levels. LoadContent stores
 * the callbacks and starts a StoryLevelsLoader. On its first call, SetLevels tags every level with
 * this content's id and reports success. In the town phase of the event chain, the model adds the
 * town tutorial entry. Once enough saga wins have built up, it also adds the info entry and resets
 * the count. It builds template-specific UI paths for the loading and info windows.
 */
using System;
using Welrafen.MCMU.Managers.OfferManager;
using LoadableContent.Core;
using LoadableContent.Core.Manifest.Entries;
using UI;
using Utils;

namespace LoadableContent.StoriesGD
{
    public class StoryModel : LCModel

    {
        public const int CoinsByWin = 1;

        public Match3LevelsProvider Match3LevelsProvider { get; private set; }

        private readonly StoryEventSender _sender;

        private StoryLevelsLoader _levelsLoader;
        /// <summary>
        /// Reads the scene tutorial flag, not tutorialCompleted; tutorialCompleted is what guards
        /// the town tutorial.
        /// </summary>
        public override bool TutorialComplete => StoryData.sceneTutorialCompeted;

        private Action<LCModel> OnContentLoadedSuccess;
        private Action<LCModel> OnContentLoadedFailure;
        private readonly UIPath _uiPath;

        [NonSerialized]
        private bool _isWin;

        public StoryModel(GameSession session, ILCConfig config, LCData data, IManifestEntry entry) : base(session, config,
            data, entry)
        {
            _sender = new StoryEventSender(GameSession, data);
            // Built once per model from the template id; GetLoadingUIPath returns this cached
            // value.
            _uiPath = UIPath.FromPath<ScreenUIBase>($"Stories/{TemplateID}/Prefabs/UI/PREF_UI_LoadingUI");
        }

        public StoryStateData StoryData => Data as StoryStateData;


        public void CompleteTutorialAndSave()
        {
            StoryData.tutorialCompleted = true;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public void CompleteSceneTutorialAndSave()
        {
            StoryData.sceneTutorialCompeted = true;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        /// <summary>
        /// Only wins in a Story-type context count toward levelsComplete; wins in other context
        /// types change nothing.
        /// </summary>
        public override void OnLevelWin(Match3.Match3ContextBase context)
        {
            var type = context.Type;
            switch (type)
            {
                case Match3.Match3ContextType.Story:
                    StoryData.levelsComplete++;
                    break;
            }
        }
        
        /// <summary>
        /// Counted separately from story levels. ClearSagaWinds resets it to zero after the info
        /// entry is queued.
        /// </summary>
        public void OnWinFromSaga()
        {
            StoryData.SagaWinsCount++;
        }

        public bool IsSceneTutorial() => !StoryData.sceneTutorialCompeted;


        /// <summary>
        /// Fixed at zero, so CanGainCoins always returns true.
        /// </summary>
        public float GetProgress()
        {
            return .0f;
        }

        public bool CanGainCoins()
        {
            return GetProgress() < 1.0f;
        }

        public void SetRewardsCount(int rewardsCount)
        {
            StoryData.rewardsCount = rewardsCount;
        }

        protected override OfferEventSender GetEventSender()
        {
            return _sender;
        }

        public UI.Stories.StoryConfig GetConfig()
        {
            return Config as UI.Stories.StoryConfig;
        }

        public override void LoadContent(Action<LCModel> onSuccess, Action<LCModel> onFailure)
        {
            // onFailure is only stored here; SetLevels invokes onSuccess on the first load.
            OnContentLoadedSuccess = onSuccess;
            OnContentLoadedFailure = onFailure;
            LoadLevels();
        }

        private void LoadLevels()
        {
            // Entry is cast to EntrySE, so an entry of any other type reaches the loader as null.
            _levelsLoader = new StoryLevelsLoader(GameSession,
                this,
                Entry as EntrySE);
            _levelsLoader.Load();
        }

        /// <summary>
        /// Can be called repeatedly. Only the first call, made while no provider is set, fires the
        /// success callback, but every call retags the levels it receives.
        /// </summary>
        public void SetLevels(Match3LevelsProvider levels, bool canDisposeLoader)
        {
            var isFirstLoad = Match3LevelsProvider == null;
            Match3LevelsProvider = levels;

            // When allowed, gives the loader its exit call and drops the reference to it.
            if (canDisposeLoader)
            {
                _levelsLoader.OnStateExit();
                _levelsLoader = null;
            }

            foreach (var match3LevelData in Match3LevelsProvider.GetAllLevels())
            {
                match3LevelData.GetLevelStructure().SetGroupID(ID);
            }

            if (isFirstLoad)
                OnContentLoadedSuccess?.Invoke(this);
        }

        private bool ForceShowInfoUI()
        {
            // For example, when SagaWinsCountToShowInfo is 3, the third saga win makes this true.
            return StoryData.SagaWinsCount >= GetConfig().SagaWinsCountToShowInfo;
        }

        private void ClearSagaWinds()
        {
            StoryData.SagaWinsCount = 0;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public void ShowInfo()
        {
            UiManager
                .GetOrCreateUi<UI.Stories.StoriesInfoUI.StoriesInfoUI>(GameSession,
                    UIPath.FromReplacedPath<UI.Stories.StoriesInfoUI.StoriesInfoUI>(
                        $"Stories/{TemplateID}/Prefabs/UI/"))
                .Initialize(this)
                .ShowWindow();
        }

        public void OnChainAggregate(EventChainAggregator.EventChainAggregateState state,
            SelfOrderableEventChain.Chain.UnsortedChain chain)
        {
            switch (state)
            {
                case EventChainAggregator.EventChainAggregateState.Town:

                    // The town tutorial is queued only when the story tutorial is unfinished and
                    // the game's initial tutorial is no longer needed.
                    if (!StoryData.tutorialCompleted && !GameSession.PlayerProgress.NeedInitialTutorial())
                    {
                        chain.Add(new SelfOrderableEventChain.Entries.StoriesTownTutorial(GameSession, this));
                    }

                    if (ForceShowInfoUI())
                    {
                        chain.Add(new SelfOrderableEventChain.Entries.StoriesInfo(this));
                        // Resetting right after queuing stops the info entry from being added on
                        // later town chains until enough new saga wins build up.
                        ClearSagaWinds();
                    }

                    break;
                // Any state other than Town throws, so a new aggregate state needs a case here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        public void Track_DIALOGUE_SKIP()
        {
            TrackAction("DIALOGUE_SKIP");
        }

        public void Track_DIALOGUE_NEXT(int duration)
        {
            // Sent straight through the story sender with the duration as text, while
            // Track_DIALOGUE_SKIP goes through TrackAction.
            _sender.Send("DIALOGUE_NEXT", duration.ToString());
        }

        public UIPath GetLoadingUIPath()
        {
            return _uiPath;
        }
    }
}
