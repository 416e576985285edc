/*
 * Keeps the running content models in step with the session's manifest. It creates saved data and
 * models for new entries, loads each model's content through ContentLoader, starts models whose
 * load succeeds, and finishes them when they expire. Models wait in _queue while loading and move
 * to _models once started. A one-second timer drives the expiry checks. Manifest update events and
 * every finish trigger a fresh pass over the manifest.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using DistributionData = Welrafen.MCMU.Managers.Manifest.Entries.DistributionData;
using Events;
using Events.UIEvents;
using LoadableContent.Core.Manifest;
using LoadableContent.Core.Manifest.Entries;
using UniRx;
using UnityEngine;

namespace LoadableContent.Core
{
    public class ContentManager : UIEventSubscriber
    {
        private readonly GameSession _session;
        private readonly List<LCModel> _models;
        /// <summary>
        /// Holds models whose content is still loading. It is checked so that an entry is not
        /// loaded twice while its load is in flight.
        /// </summary>
        private readonly List<LCModel> _queue;

        /// <summary>
        /// Holds the pending next-frame UpdateContent subscription and is non-null while one is
        /// scheduled.
        /// </summary>
        private IDisposable _delayer;
        
        public ContentManager(GameSession session)
        {
            _session = session;
            _models = new List<LCModel>();
            _queue = new List<LCModel>();

            // The timer fires immediately and then every second, so an expiry is noticed within
            // about a second.
            Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1)).Subscribe(x =>
            {
                Refresh();
            });

            Subscribe();
        }

        public List<T> GetModels<T>(Func<T, bool> predicate = null) where T : LCModel
        {
            List<T> result = new List<T>();
            foreach (LCModel model in _models)
            {
                if (model is T casted && (predicate == null || predicate(casted)))
                {
                    result.Add(casted);
                }
            }

            return result;
        }

        public T GetModel<T>(Func<T, bool> predicate = null) where T : LCModel
        {
            foreach (LCModel model in _models)
            {
                if (model is T casted && (predicate == null || predicate(casted)))
                {
                    return casted;
                }
            }

            return null;
        }

        /// <summary>
        /// The loop walks backwards because Finish removes the model from _models during iteration.
        /// </summary>
        private void Refresh()
        {
            for (int i = _models.Count - 1; i >= 0; i--)
            {
                LCModel model = _models[i];
                if (model.IsExpired())
                {
                    Finish(model, OfferFinishReason.Expired);
                }
            }
        }

        public void Finish(LCModel model, OfferFinishReason reason)
        {
            // Cleanup happens only when the model agrees to finish. A false return leaves the
            // model in place and broadcasts nothing.
            if (model.Finish(reason))
            {
                model.Dispose();
                _models.Remove(model);
                // ??= keeps a single pending update. If three models expire in one Refresh,
                // UpdateContent still runs only once, on the next frame.
                _delayer ??= Observable.NextFrame(FrameCountType.Update)
                    .Subscribe(unit =>
                    {
                        UpdateContent();
                        _delayer = null;
                    });

                UIEventManager.OnEvent(new ContentEvent("ContentEvent.FINISH", model));
            }
        }
    
        protected override void OnUiEvent(UIEventBase e)
        {
            if (e is ManifestEvent { Type: "ManifestEvent.UPDATE" })
            {
                UpdateContent();
            }
        }

        private void UpdateContent()
        {
            foreach (IManifestEntry entry in _session.ManifestManager.Manifest)
            {
                // Models still loading are not in _models, so they come back null here and are
                // filtered out by the _queue check below.
                LCModel model = GetModel<LCModel>(m => m.ID == entry.CampaignId);
                if (model == null)
                {
                    LCData data = _session.PlayerProgress.GetLCData(entry.Type, entry.CampaignId);
                    if (data == null)
                    {
                        // With no saved data yet, the data type for entry.Type is built from the
                        // campaign id and distribution settings, then stored through an LCSpawn
                        // command.
                        data = (LCData)Activator.CreateInstance(LCConst.DATA[entry.Type], entry.CampaignId, new DistributionData(entry.Distribution, entry.Till, entry.Duration));
                        _session.CommandProcessor.Execute(new LCSpawn(entry.Type, data));
                    }
                    else
                    {
                        data.Update(entry);
                    }

                    if (data.IsActive() && _queue.All(x => x.ID != data.Id) && IsAllowed(entry))
                    {
                        // The model class is chosen by entry.Type, and its constructor must accept
                        // the session, the data and the entry.
                        model = (LCModel)Activator.CreateInstance(LCConst.MODELS[entry.Type], _session, data, entry);
                        _queue.Add(model);
                        new ContentLoader(_session, model).LoadContent(OnContentLoadSuccess, OnContentLoadFailure);
                    }
                }
                else
                {
                    model.Data.Update(entry);
                }
            }
        }

        private bool IsAllowed(IManifestEntry entry)
        {
            switch (entry.Type)
            {
                // Tournament entries are refused while a TournamentModel is running or loading, so
                // this path never adds a second one. Every other type is allowed.
                case LCConst.TO:
                    return !_models.Any(x => x is LoadableContent.Tournament.TournamentModel) 
                           && !_queue.Any(x => x is LoadableContent.Tournament.TournamentModel);
            }

            return true;
        }

        private void OnContentLoadSuccess(LCModel model)
        {
            // Results that arrive after the session turns invalid are dropped, and the model stays
            // in _queue.
            if (!_session.Valid)
            {
                return;
            }

            // A story model without a level provider gets a second loading stage, and is handed
            // these same callbacks so its result comes back through them.
            if (model is Story.StoryModel { Match3LevelsProvider: null } story)
            {
                story.LoadContent(OnContentLoadSuccess, OnContentLoadFailure);
                return;
            }
            
            UIEventManager.OnEvent(new ContentEvent("ContentEvent.LOADED", model));
            // When Start returns false the model declines to run, so it is finished as Skipped and
            // dropped from the queue instead.
            if (model.Start())
            {
                _models.Add(model);
                _queue.Remove(model);
                
                UIEventManager.OnEvent(new ContentEvent("ContentEvent.START", model));
            }
            else
            {
                Finish(model, OfferFinishReason.Skipped);
                _queue.Remove(model);
                
                UIEventManager.OnEvent(new ContentEvent("ContentEvent.FINISH", model));
            }
        }
    
        private void OnContentLoadFailure(LCModel model)
        {
            Debug.LogError($"Can't load data for {model.ID}");
            // Leaving the queue lets a later UpdateContent pass try the entry again.
            _queue.Remove(model);
        }
    }
}
