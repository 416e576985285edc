using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Welrafen.MCMU.Managers.TOManager.InApps;
using Offers;
using UI.Stories.StoriesPointsUI;
using UniRx;
using UnityEngine;

namespace Welrafen.MCMU.Managers.OfferManager
{
    /// <summary>
    /// Holds a list of repositories, each pairing a story entry from the manifest with its parsed
    /// config, and a list of StoryModel wrappers for saved stories that are active. A successful
    /// manifest load rebuilds the repositories, finishes saved stories that were removed from the
    /// manifest or deactivated there, and then resyncs the models. A one-second timer runs expiry
    /// checks. Entering the town state tries to spawn every downloaded story, and offer spawn or
    /// finish events resync the models. Level wins add coins to the first uncompleted model and
    /// save progress.
    /// </summary>
    public class StoriesManager : Events.UIEvents.UIEventSubscriber
    {
        public const int CoinsByWin = 1;

        private readonly GameSession _gameSession;
        private List<StoryRepository> _repository;
        private readonly List<StoryModel> _activeStories;
        private IDisposable _processTimer;
        
        public StoriesManager(GameSession gameSession)
        {
            _gameSession = gameSession;
            Subscribe();
            _repository = new List<StoryRepository>();
            _activeStories = new List<StoryModel>();
            // Fires at once and then every second until Dispose releases it; the tick count passed
            // to ProcessStories is not used.
            _processTimer = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1)).Subscribe(ProcessStories);

            // Until the first successful manifest load the repository list is empty, so town entry
            // spawns nothing and no models are built.
            _gameSession.GameManifestManager.OnResultAction += OnManifestLoaded;

            // Saved stories get OnInit at startup; a missing state, a missing list or null entries
            // are skipped.
            if (gameSession.PlayerProgress.StoriesState != null && gameSession.PlayerProgress.StoriesState.Stories != null)
                foreach (var story in gameSession.PlayerProgress.StoriesState.Stories)
                    if (story != null)
                        story.OnInit();
        }
        
        public List<StoryModel> ActiveStories => _activeStories;

        public bool AnyActiveStory()
        {
            // Completed stories can still sit in the list while their saved state counts as
            // active, so they are filtered out here.
            return _activeStories != null && _activeStories.Any(model => !model.State.completed);
        }

        public StoryModel GetActive()
        {
            // Returns the first uncompleted model in list order; most of the members below act
            // only on this one.
            return ActiveStories.FirstOrDefault(a => !a.State.completed);
        }

        public void Dispose()
        {
            Unsubscribe();
            _gameSession.GameManifestManager.OnResultAction -= OnManifestLoaded;
            _processTimer.Dispose();
            _processTimer = null;
        }

        protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
        {
            if (e is OnGameStateEnter)
            {
                var enter = e as OnGameStateEnter;
                if (enter.GameState is TownSupreme)
                    TrySpawnOffersOnTownEnter();
            }
            else if (e is OfferSpawnedEvent || e is OfferFinishedEvent)
            {
                ActualizeStoryModels();
            }
        }

        private void TrySpawnOffersOnTownEnter()
        {
            // Only repositories whose bundle is downloaded are offered; each gets a spawn command
            // with the OnTownEnter trigger, and TryExecute on the command processor decides
            // whether it runs.
            var repositories = _repository.Where(r => r.IsBundleDownloaded()).ToList();
            foreach (var rep in repositories)
            {
                var command = new SpawnStoryCommand(rep.Entry, rep.Config, OfferTriggerType.OnTownEnter, this);
                _gameSession.CommandProcessor.TryExecute(command);
            }
        }

        private void OnManifestLoaded(bool result)
        {
            if (!result)
                return;
            
            // The repository must be rebuilt first because the resync looks up ready repositories;
            // stale offers are finished before the resync, so it can drop their models at once.
            InitializeRepository();
            FinishDeactivedOrDeletedOffers();
            ActualizeStoryModels();
        }

        private void InitializeRepository()
        {
            List<EntrySE> stories = _gameSession.GameManifestManager.GetStoryOffers();

            _repository = new List<StoryRepository>();
            foreach (var story in stories)
            {
                var config = TOHelper.GetStoryConfig(_gameSession, story.TemplateId);

                var rep = new StoryRepository(story);
                rep.Config = config;
                _repository.Add(rep);
            }
        }
        
        private void ProcessStories(long t)
        {
            // Each saved active story gets an expiry command that runs only when its CheckFast
            // passes.
            List<StoryStateData> activeOffers = _gameSession.PlayerProgress.StoriesState.GetActiveStories();
            foreach (var activeOffer in activeOffers)
            {
                var closeCommand = new FinishExpiredStoryCommand(activeOffer.Id, this);
                if (closeCommand.CheckFast(_gameSession.GameData, _gameSession.PlayerProgress))
                    _gameSession.CommandProcessor.Execute(closeCommand);
            }
        }

        private void FinishDeactivedOrDeletedOffers()
        {
            List<EntrySE> stories = _gameSession.GameManifestManager.GetStoryOffers();
            List<StoryStateData> activeOffers = _gameSession.PlayerProgress.StoriesState.GetActiveStories();

            foreach (var offerState in activeOffers)
            {
                // A saved story whose id matches no CampaignId is finished as deleted; one that is
                // found but inactive is deactivated. Both cases send a TIMEOUT analytics event.
                EntrySE stateFromManifest = stories.FirstOrDefault(e => e.CampaignId == offerState.Id);
                if (stateFromManifest == null)
                {
                    SendAnalyticsEvent("TIMEOUT", offerState.Id);
                    _gameSession.CommandProcessor.TryExecute(new FinishDeletedOfferCommand(offerState.Id, OfferFinishReason.DeletedFromManifest));
                }
                
                if (stateFromManifest != null && !stateFromManifest.Active)
                {
                    SendAnalyticsEvent("TIMEOUT", offerState.Id);
                    _gameSession.CommandProcessor.TryExecute(new DeactivateOfferCommand(stateFromManifest.CampaignId, stateFromManifest.Active));
                }
            }
        }

        private StoryRepository GetReadyRepository(string id)
        {
            return _repository.FirstOrDefault(r => r.Entry.CampaignId == id && r.IsBundleDownloaded());
        }

        private StoryModel GetActiveModel(string id)
        {
            return _activeStories.FirstOrDefault(r => r.State.Id == id);
        }

        private void ActualizeStoryModels()
        {
            // The Where is lazy and is checked again for each element inside the loop below, so
            // models added earlier in the loop count, and a repeated saved id gets only one model.
            var stories = _gameSession.PlayerProgress.StoriesState.GetActiveStories().Where(story => GetReadyRepository(story.Id) != null
                && GetActiveModel(story.Id) == null);
            
            foreach (var story in stories)
            {
                var repository = GetReadyRepository(story.Id);
                _activeStories.Add(new StoryModel(_gameSession, repository.Config, story, repository.Entry));
            }

            // Walks backwards so RemoveAt does not skip the next element; models whose saved state
            // is no longer active are disposed, which unsubscribes them from UI events.
            for (int i = _activeStories.Count - 1; i >= 0; i--)
            {
                var model = _activeStories[i];
                if (!model.State.IsActive())
                {
                    model.Dispose();
                    _activeStories.RemoveAt(i);
                }
            }
        }

        public void OnWin()
        {
            var active = GetActive();
            // CanGainCoins caps earnings at the total price of all items: with a maximum of 10 and
            // 10 already gained, a win adds nothing.
            if (active != null && active.CanGainCoins())
            {
                active.State.coins += CoinsByWin;
                active.State.levelsComplete++;
                active.State.lastLevelWinTime = DateTime.Now;
                _gameSession.PlayerProgress.SavePlayerProgress();
            }
        }

        public void SendAnalyticsEvent(string action, string storyId = "")
        {
            // With no id given, falls back to the config id of the first uncompleted model, or to
            // an empty id if there is none.
            if (string.IsNullOrEmpty(storyId))
            {
                if (GetActive() != null)
                {
                    storyId = GetActive().Config.id;
                }
                else
                {
                    storyId = string.Empty;
                }
            }
            
            // currentLevelIndex is shifted by one, so level index 0 is reported as level 1.
            var analyticsEvent = new Bugaga.OfferEvent(new Bugaga.OfferAnalyticsModel("STORY", 0), action, _gameSession.PlayerProgress.currentLevelIndex + 1, storyId, 0);
            _gameSession.BGSEventDispatcher.DispatchEvent(analyticsEvent);
        }
        
        public void OpenPointsWindow(Action onCancel)
        {
            var active = GetActive();
            if (active == null)
            {
                return;
            }
            
            StoriesPointsUI ui = UiManager.GetOrCreateUi<StoriesPointsUI>(_gameSession);
            ui.Initialize(onCancel);
            ui.ShowWindow();
            Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.PlaySound(AudioClipName.open_ui,1f));
        }

        /// <summary>
        /// The tutorial is wanted while the active story has no bought items, treating a null list
        /// as empty.
        /// </summary>
        public bool ShouldOpenTownTutorial()
        {
            var active = GetActive();
            return active != null &&
                (active.State.boughtItemsIds == null || active.State.boughtItemsIds.Count == 0);
        }

        /// <summary>
        /// The reward is wanted once every item in every quest is bought and the story is not yet
        /// marked completed.
        /// </summary>
        public bool ShouldOpenTownReward()
        {
            var active = GetActive();
            return active != null && active.IsAllItemsBought() && !active.State.completed;
        }

        public bool CanScheduleLocalNotification(TimeSpan deltaTime)
        {
            // Returns false for any deltaTime.
            return false;
        }
    }
}
