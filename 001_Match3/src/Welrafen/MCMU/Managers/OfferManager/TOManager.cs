/*
 * Tracks tournament offers for a game session. A successful manifest load rebuilds the repository
 * list, pairing each tournament entry with its config, finishes saved tournaments that were
 * removed from the manifest or deactivated there, and then resyncs the TOModel list to saved
 * active tournaments whose bundle is downloaded. A one-second timer runs expiry checks on saved
 * active tournaments. Entering the town state tries to spawn every downloaded offer, while
 * ForceSpawnAllOffers executes the same spawns directly. Offer spawn and finish events resync the
 * models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.Bugaga;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Welrafen.MCMU.Managers.TOManager.InApps;
using UniRx;

namespace Welrafen.MCMU.Managers.OfferManager
{
    public class TOManager : Events.UIEvents.UIEventSubscriber
    {
        private readonly GameSession _gameSession;
        private List<TORepository> _repository;
        private readonly List<TOModel> _activeTOs;
        private IDisposable _processTimer;
        
        public TOManager(GameSession gameSession)
        {
            _gameSession = gameSession;
            Subscribe();

            _repository = new List<TORepository>();
            _activeTOs = new List<TOModel>();
            // Fires at once and then every second until Dispose releases it.
            _processTimer = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1)).Subscribe(ProcessTO);
            
            _gameSession.GameManifestManager.OnResultAction += OnManifestLoaded;
        }

        public List<TOModel> ActiveTOs => _activeTOs;

        public bool AnyActiveTO()
        {
            // Models stay counted as active until the finish reward of their saved state is taken.
            return _activeTOs != null && _activeTOs.Any(model => !model.State.FinishRewardTaken);
        }
        
        public bool AnyActiveCollectingState()
        {
            // True when any model is outside its results period, meaning it is still collecting.
            return _activeTOs != null && _activeTOs.Any(model => !model.IsResultsPeriod());
        }
        
        public List<TOModel> GetActiveCollectingStateTOs()
        {
            // The list is created in the constructor, so this null branch is only a guard.
            if (_activeTOs == null)
            {
                return null;
            }
            
            return _activeTOs.Where(model => !model.IsResultsPeriod()).ToList();
        }
        
        public TOModel GetActive()
        {
            // Returns the first model in list order whatever its state, unlike the story manager,
            // which skips completed ones.
            return ActiveTOs.FirstOrDefault();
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
                ActualizeTOModels();
            }
        }

        private void TrySpawnOffersOnTownEnter()
        {
            var repositories = _repository.Where(r => r.IsBundleDownloaded()).ToList();
            foreach (var rep in repositories)
            {
                var command = new SpawnTOCommand(rep.Entry, rep.Config, OfferTriggerType.OnTownEnter, this);
                _gameSession.CommandProcessor.TryExecute(command);
            }
        }
        
        public void ForceSpawnAllOffers()
        {
            // Same repositories and trigger as on town entry, but uses Execute instead of
            // TryExecute.
            var repositories = _repository.Where(r => r.IsBundleDownloaded()).ToList();
            foreach (var rep in repositories)
            {
                var command = new SpawnTOCommand(rep.Entry, rep.Config, OfferTriggerType.OnTownEnter, this);
                _gameSession.CommandProcessor.Execute(command);
            }
        }

        private void OnManifestLoaded(bool result)
        {
            if (!result)
                return;
            
            // The repository must be rebuilt first because the resync looks up ready repositories;
            // stale offers are finished before the resync, so their models can be dropped in the
            // same pass.
            InitializeRepository();
            FinishDeactivedOrDeletedOffers();
            ActualizeTOModels();
        }

        private void InitializeRepository()
        {
            List<EntryTO> tos = _gameSession.GameManifestManager.GetTournamentOffers();

            _repository = new List<TORepository>();
            foreach (var to in tos)
            {
                var config = TOHelper.GetTOConfig(_gameSession, to.TemplateId);

                var rep = new TORepository(to);
                rep.Config = config;
                _repository.Add(rep);
            }
        }
        
        private void ProcessTO(long t)
        {
            // Each saved active tournament gets an expiry command that runs only when its
            // CheckFast passes.
            List<TOStateData> activeOffers = _gameSession.PlayerProgress.TournamentsState.GetActiveTOs();
            foreach (var activeOffer in activeOffers)
            {
                var closeCommand = new FinishExpiredTOCommand(activeOffer.Id, this);
                if (closeCommand.CheckFast(_gameSession.GameData, _gameSession.PlayerProgress))
                    _gameSession.CommandProcessor.Execute(closeCommand);
            }
        }

        private void FinishDeactivedOrDeletedOffers()
        {
            List<EntryTO> tos = _gameSession.GameManifestManager.GetTournamentOffers();
            List<TOStateData> activeOffers = _gameSession.PlayerProgress.TournamentsState.GetActiveTOs();

            foreach (var offerState in activeOffers)
            {
                // A saved tournament with no matching CampaignId is finished as deleted; one that
                // is present but inactive is deactivated. Unlike the stories path, no analytics
                // event is sent.
                EntryTO stateFromManifest = tos.FirstOrDefault(e => e.CampaignId == offerState.Id);
                if (stateFromManifest == null)
                {
                    _gameSession.CommandProcessor.TryExecute(new FinishDeletedOfferCommand(offerState.Id, OfferFinishReason.DeletedFromManifest));
                }
                
                if (stateFromManifest != null && !stateFromManifest.Active)
                {
                    _gameSession.CommandProcessor.TryExecute(new DeactivateOfferCommand(stateFromManifest.CampaignId, stateFromManifest.Active));
                }
            }
        }
        
        public TORepository GetReadyRepository(string id)
        {
            // Public, so callers can get a repository only once its bundle is downloaded;
            // otherwise null.
            return _repository.FirstOrDefault(r => r.Entry.CampaignId == id && r.IsBundleDownloaded());
        }
        
        public TOModel GetActiveModel(string id)
        {
            return _activeTOs.FirstOrDefault(r => r.State.Id == id);
        }

        private void ActualizeTOModels()
        {
            // The lazy Where re-checks existing models for each element, so a repeated saved id
            // gets only one model.
            var activeTOs = _gameSession.PlayerProgress.TournamentsState.GetActiveTOs().Where(to => GetReadyRepository(to.Id) != null
                && GetActiveModel(to.Id) == null);
            
            foreach (var to in activeTOs)
            {
                var repository = GetReadyRepository(to.Id);
                _activeTOs.Add(new TOModel(_gameSession, repository.Config, to, repository.Entry));
            }

            // Walks backwards so RemoveAt does not skip entries; models whose saved state is no
            // longer active are disposed and removed.
            for (int i = _activeTOs.Count - 1; i >= 0; i--)
            {
                var model = _activeTOs[i];
                if (!model.State.IsActive())
                {
                    model.Dispose();
                    _activeTOs.RemoveAt(i);
                }
            }
        }

        public TOModel GetTOModel(string id)
        {
            // Unlike GetActiveModel, a missing id throws instead of returning null, so callers
            // must pass an id that has a live model.
            var to = _activeTOs.FirstOrDefault(m => m.State.Id == id);
            if (to == null)
            {
                throw new Exception($"Trying get active model for to: {id}");
            }

            return to;
        }
        
        public void SendAnalyticsEvent(string action)
        {
            // Sends no offer id, and reports the level as currentLevelIndex plus one.
            var analyticsEvent = new Bugaga.OfferEvent(new Bugaga.OfferAnalyticsModel("TOURNAMENT", 0), action, _gameSession.PlayerProgress.currentLevelIndex + 1, string.Empty, 0);
            _gameSession.BGSEventDispatcher.DispatchEvent(analyticsEvent);
        }
    }
}
