/*
 * Abstract base for one running piece of loadable content, tying the session, the manifest entry
 * and the saved data together. ContentManager constructs it, and ContentLoader passes it its
 * config through Initialize. The manager then calls Start, later Finish, and finally Dispose.
 * Subclasses override the virtual hooks for extra assets, level events, widgets and event-chain
 * entries, and set Sender to turn on analytics.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using LoadableContent.Core.Manifest.Entries;
using Match3;
using SelfOrderableEventChain.Entries;
using UI.Components.Module;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Utils;

namespace LoadableContent.Core
{
    public abstract class LCModel : UIEventSubscriber, IDisposable
    {
        protected readonly GameSession GameSession;
        protected readonly IManifestEntry Entry;
        protected LCConfig Config;
        protected OfferEventSender Sender;
        
        public readonly LCData Data;

        public string Type => Entry.Type;
        public string ID => Data.Id;
        public string TemplateID => Entry.TemplateId;

        public virtual bool TutorialComplete => false;
        
        public bool TutorialInitiate { get; set; }

        protected LCModel(GameSession session, LCData data, IManifestEntry entry)
        {
            GameSession = session;
            Entry = entry;
            Data = data;
            
            // The model listens for UI events from construction onward; Dispose unsubscribes it.
            Subscribe();
        }

        /// <summary>
        /// Stores the config so Dispose can release it. Returning null tells ContentLoader no
        /// further assets are needed, while overrides return asset keys mapped to handlers.
        /// </summary>
        public virtual Dictionary<object, Action<AsyncOperationHandle<object>>> Initialize(LCConfig config)
        {
            Config = config;
            return null;
        }

        public virtual void Dispose()
        {
            Unsubscribe();

            // Config was loaded with Addressables.LoadAssetAsync in ContentLoader, so it is
            // released through Addressables.
            Addressables.Release(Config);
        }

        protected override void OnUiEvent(UIEventBase e)
        {
        }

        public virtual bool Start()
        {
            // A StartedSec of 0 marks a first start. Only then is the start time stamped and
            // OFFER_INITED tracked, so later restarts keep the original time.
            if (Data.StartedSec == 0)
            {
                Data.StartedSec = TimeMachine.NowUnixSeconds(true);
                TrackAction("OFFER_INITED");
            }

            if (GameSession.EventChainManager != null && !IsExpired())
            {
                GameSession.EventChainManager.AddChainEntriesFromLCModel(this);
            }
            
            // ContentManager treats false as a skip; the base version always agrees to run.
            return true;
        }

        public virtual bool Finish(OfferFinishReason reason)
        {
            // Reasons other than these three send no analytics, but the data and the LCFinish
            // command are still updated.
            switch (reason)
            {
                case OfferFinishReason.Applied:
                    TrackAction("SUCCESS");
                    break;
                case OfferFinishReason.Expired:
                    TrackAction("TIMEOUT");
                    break;
                case OfferFinishReason.Skipped:
                    TrackAction("SKIPPED");
                    break;
            }
            
            Data.Finish(reason);
            GameSession.CommandProcessor.Execute(new LCFinish(Data, reason));
            // Returning true lets ContentManager dispose and remove the model.
            return true;
        }

        public virtual bool IsExpired()
        {
            return TimeMachine.NowUnixSeconds(true) >= Data.GetExpireTime();
        }

        public bool IsFinished()
        {
            return Data.IsFinished();
        }

        public long GetTimer()
        {
            // Gives the seconds left, floored at zero. With an expire time of 1000, now 900 gives
            // 100 and now 1200 gives 0.
            return (long)Mathf.Clamp(Data.GetExpireTime() - TimeMachine.NowUnixSeconds(true), 0, float.MaxValue);
        }

        public virtual ModuleInjection GetWidget()
        {
            return null;
        }

        public virtual void OnLevelStart(Match3ContextBase context)
        {
        }

        public virtual void OnLevelWin(Match3ContextBase context)
        {
        }

        public virtual void OnLevelLoss(Match3ContextBase context)
        {
        }

        public void TrackAction(string action)
        {
            // Nothing is sent while Sender is null, which is the case unless a subclass sets it.
            Sender?.Send(action);
        }

        public virtual void AddEntriesToEventChain(EventChainAggregator.EventChainAggregateState state, Action<ChainEntryBase> addEntry, bool isBuildingComplete)
        {
            
        }

        public virtual string GetCustomCondition()
        {
            return null;
        }
    }
}
