/*
 * Runs one story as loadable content. It tracks tutorial flags, level wins and saga wins in the
 * saved story data, loads the story's match-3 levels, and supplies its widget and UI paths.
 * LoadContent stores the caller's callbacks and starts a StoryLevelsLoader that is given this
 * model; SetLevels installs the levels, and the success callback fires only on the first delivery.
 * During town event-chain aggregation the model queues the town tutorial and, once enough saga
 * wins have built up, the info screen, then resets that count.
 */
using System;
using LoadableContent.Core;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.Story.PlayerProgress;
using Match3;
using UI;
using UI.Common.Timer;
using UI.Components.Module;
using UI.Stories;
using UI.Stories.StoriesInfoUI;
using UI.Widgets;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using Utils;

namespace LoadableContent.Story
{
    public class StoryModel : LCModel
    {
        public Match3LevelsProvider Match3LevelsProvider { get; private set; }
        private StoryLevelsLoader _levelsLoader;
        private Action<LCModel> _onContentLoadedSuccess;
        private Action<LCModel> _onContentLoadedFailure;
        private readonly UIPath _uiPath;
        [NonSerialized] private bool _isWin;
        public override bool TutorialComplete => StoryData.sceneTutorialCompeted;
        public const int COINS_BY_WIN = 1;

        public StoryModel(GameSession session, LCData data, IManifestEntry entry) : base(session, data, entry)
        {
            // The loading-screen path is built once here from TemplateID and later returned by
            // GetLoadingUIPath.
            _uiPath = UIPath.FromPath<ScreenUIBase>($"Stories/{TemplateID}/Prefabs/UI/PREF_UI_LoadingUI");
            Sender = new StoryEventSender(GameSession, data);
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

        public override void OnLevelWin(Match3ContextBase context)
        {
            switch (context.Type)
            {
                case Match3.Match3ContextType.Story:
                    // Only Story-type wins are counted; any other context type is ignored.
                    StoryData.levelsComplete++;
                    break;
            }
        }

        public void OnWinFromSaga()
        {
            // Nothing is saved here, whereas ClearSagaWinds saves after resetting.
            StoryData.SagaWinsCount++;
        }

        public bool IsSceneTutorial()
        {
            return !StoryData.sceneTutorialCompeted;
        }

        public float GetProgress()
        {
            return 0.0f;
        }

        public bool CanGainCoins()
        {
            return GetProgress() < 1.0f;
        }

        public void SetRewardsCount(int rewardsCount)
        {
            StoryData.rewardsCount = rewardsCount;
        }

        public global::UI.Stories.StoryConfig GetConfig() => Config as global::UI.Stories.StoryConfig;

        public void LoadContent(Action<LCModel> onSuccess, Action<LCModel> onFailure)
        {
            _onContentLoadedSuccess = onSuccess;
            _onContentLoadedFailure = onFailure;

            LoadLevels();
        }

        private void LoadLevels()
        {
            _levelsLoader = new StoryLevelsLoader(GameSession, this, Entry as EntrySE);
            _levelsLoader.Load();
        }

        public void SetLevels(Match3LevelsProvider levels, bool canDisposeLoader)
        {
            // Checked before assignment so the first delivery of levels can be told apart from
            // later replacements.
            bool first = Match3LevelsProvider == null;
            Match3LevelsProvider = levels;

            // Disposing calls OnStateExit on the loader and drops it, so canDisposeLoader may be
            // true only while a loader exists.
            if (canDisposeLoader)
            {
                _levelsLoader.OnStateExit();
                _levelsLoader = null;
            }

            // Every level structure is tagged with this model's ID as its group ID, on every call.
            foreach (Match3LevelData levelData in Match3LevelsProvider.GetAllLevels())
            {
                levelData.GetLevelStructure().SetGroupID(ID);
            }

            // Success fires only on the first delivery, and later calls replace the levels without
            // a callback.
            if (first)
            {
                _onContentLoadedSuccess?.Invoke(this);
            }
        }

        private bool ForceShowInfoUI()
        {
            // For example, with SagaWinsCountToShowInfo set to 3, the third saga win makes this
            // true.
            return StoryData.SagaWinsCount >= GetConfig().SagaWinsCountToShowInfo;
        }

        private void ClearSagaWinds()
        {
            StoryData.SagaWinsCount = 0;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public void ShowInfo()
        {
            string uiCharacterPath = $"Stories/{TemplateID}/Prefabs/UI/";
            UIPath uIDetectiveStoriesInfoPath = UIPath.FromReplacedPath<StoriesInfoUI>(uiCharacterPath);
            StoriesInfoUI uiDetectiveStoriesInfo = UiManager.GetOrCreateUi<StoriesInfoUI>(GameSession, uIDetectiveStoriesInfoPath);
            uiDetectiveStoriesInfo.Initialize(this).ShowWindow();
        }

        public void OnChainAggregate(EventChainAggregator.EventChainAggregateState state,
            SelfOrderableEventChain.Chain.UnsortedChain chain)
        {
            switch (state)
            {
                case EventChainAggregator.EventChainAggregateState.Town:

                    // The town tutorial is queued only while the story tutorial is unfinished and
                    // the player no longer needs the initial tutorial.
                    if (!StoryData.tutorialCompleted && !GameSession.PlayerProgress.NeedInitialTutorial())
                    {
                        chain.Add(new SelfOrderableEventChain.Entries.StoriesTownTutorial(GameSession, this));
                    }

                    if (ForceShowInfoUI())
                    {
                        chain.Add(new SelfOrderableEventChain.Entries.StoriesInfo(this));
                        // Resets and saves right after queueing, so the info screen is queued once
                        // each time the threshold is reached.
                        ClearSagaWinds();
                    }

                    break;
                default:
                    // Only the Town state is handled, and any other state throws.
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        public void Track_DIALOGUE_SKIP()
        {
            TrackAction("DIALOGUE_SKIP");
        }

        public void Track_DIALOGUE_NEXT(int duration)
        {
            // Unlike TrackAction, this sends through Sender directly, with the duration converted
            // to text.
            Sender.Send("DIALOGUE_NEXT", duration.ToString());
        }

        public UIPath GetLoadingUIPath()
        {
            return _uiPath;
        }

        public override ModuleInjection GetWidget()
        {
            return new UI.StoryWidgetInjection(this,"DetectiveStoryWidget", "main_widgets");
        }
    }
}
