/*
 * Central model for an expedition event. The constructor builds the resource, object, UI,
 * event-sender and tracker helpers around the shared ExpeditionData. Initialize binds the energy
 * limits to the config and returns asset paths mapped to callbacks that fill the config or parse
 * levels once each asset loads. Enter and Exit switch the state machine between the expedition
 * scene and the town, and a flag set while inside blocks Finish. The remaining methods react to
 * match-3 wins, build notification schedules, add tutorial or info entries to the town event chain
 * and report a low-energy condition.
 */
using System;
using Welrafen.MCMU.GD;
using Expeditions.Map;
using Expeditions.Narrative;
using Expeditions.Narrative.Quests;
using Expeditions.Tools;
using Expeditions.Tutorial;
using LoadableContent.Core;
using LoadableContent.Core.Manifest;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.Expeditions.Objects.Buildings;
using LoadableContent.Expeditions.Objects.Decorations;
using LoadableContent.Expeditions.Objects.Destructible;
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI;
using Match3;
using SelfOrderableEventChain.Entries.Expeditions;
using UI;
using UI.Components.Module;
using Utils;
using System.Collections.Generic;
using Events.UIEvents;
using Events.UIEvents.Town;
using Expeditions.Managers;
using UI.SelectLevelUI;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using Object = UnityEngine.Object;

namespace LoadableContent.Expeditions
{
    public class ExpeditionModel : LCModel
    {
        public readonly LoadableContent.Expeditions.Resources.ResourcesManager ResourcesManager;
        public readonly DestructibleObjectsManager DestructibleObjects;
        public readonly DecorationObjectsManager DecorationObjects;
        public readonly BuildingObjectsManager BuildingObjects;
        public readonly ExpeditionsUIHelper UIHelper;
        
        /// <summary>
        /// True between Enter and Exit. While it is set, Finish refuses to end the offer.
        /// </summary>
        private bool _inside;

        public ExpeditionTracker Tracker { get; }

        public ExpeditionModel(GameSession session, LCData data, IManifestEntry entry) : base(session, data, entry)
        {
            UIHelper = new ExpeditionsUIHelper(this);
            
            ResourcesManager = new LoadableContent.Expeditions.Resources.ResourcesManager(ExpeditionData, GameSession.PlayerProgress);
            DestructibleObjects = new DestructibleObjectsManager(ExpeditionData);
            DecorationObjects = new DecorationObjectsManager(ExpeditionData);
            BuildingObjects = new BuildingObjectsManager(ExpeditionData);
            Sender = new ExpeditionEventSender(session, ExpeditionData);
            Tracker = new ExpeditionTracker(this, session.BGSEventDispatcher.BGS);

            // Runs once per model. The daily info check later compares this value with
            // TimeMachine.Now().
            ExpeditionData.LastCheckForceShowInfoTime = TimeMachine.ConvertTimeToLocal(ExpeditionData.LastCheckForceShowInfoTime);
        }

        public ExpeditionConfig ExpeditionConfig => Config as ExpeditionConfig;
        public ExpeditionData ExpeditionData => Data as ExpeditionData;
        public ExpeditionSession ExpeditionSession { get; private set; }
        public Match3LevelsProvider Match3LevelsProvider { get; private set; }
        public override bool TutorialComplete => ExpeditionData.SagaTutorialCompleted;

        public new GameSession GameSession => base.GameSession;

        public override Dictionary<object, Action<AsyncOperationHandle<object>>> Initialize(LCConfig config)
        {
            // The energy limits are lambdas, so they read ExpeditionConfig on each call instead of
            // copying values now. With a 30 s recharge, TickToRechargeOne yields 300,000,000
            // ticks.
            base.Initialize(config);
            
            ExpeditionData.LivesState.Type = TemplateID;
            ExpeditionData.Energy.MaxValue = () => ExpeditionConfig.EnergyMax;
            ExpeditionData.Energy.SecondsToRechargeOne = () => ExpeditionConfig.EnergyRechargeTimeInSeconds;
            ExpeditionData.Energy.TickToRechargeOne = () => TimeSpan.FromSeconds(ExpeditionConfig.EnergyRechargeTimeInSeconds).Ticks;
            
            // Keys are asset paths built from the content type name and the template id. Each
            // callback casts the loaded result and stores it in the config, except the
            // LevelsKeeper callback, which parses match-3 levels instead.
            return new Dictionary<object, Action<AsyncOperationHandle<object>>>()
            {
                {$"Assets/Events/{LCConst.NAMES[Type]}/{TemplateID}/Configs/TutorialConfig.asset", handle =>
                {
                    ExpeditionConfig.TutorialConfig = handle.Result as TutorialConfig;
                }
                },
                {$"Assets/Events/{LCConst.NAMES[Type]}/{TemplateID}/Configs/QuestConfig.asset", handle =>
                {
                    ExpeditionConfig.QuestConfig = handle.Result as QuestConfig;
                }
                },
                {$"Assets/Events/{LCConst.NAMES[Type]}/{TemplateID}/Configs/NPCConfig.asset", handle =>
                {
                    ExpeditionConfig.NPCConfig = handle.Result as NPCConfig;
                }
                },
                {$"Assets/Events/{LCConst.NAMES[Type]}/{TemplateID}/Configs/DialogueConfig.asset", handle =>
                {
                    ExpeditionConfig.DialogueConfig = handle.Result as DialogueConfig;
                }
                },
                {$"Assets/Events/{LCConst.NAMES[Type]}/{TemplateID}/Configs/LevelsKeeper.asset", handle =>
                {
                    ParseLevels(handle.Result as global::Expeditions.Resources.LevelsKeeper);
                }},
            };
        }

        public void SetExpeditionSession(ExpeditionSession expeditionSession)
        {
            ExpeditionSession = expeditionSession;
        }

        public void Enter()
        {
            _inside = true;
            Town.TownViewSystem.Clear();
            UiManager.Clear();
            // The UI and town view are cleared before the switch. The loader then enters
            // ExpeditionsGameState in ExpeditionsScene, using the expedition loading UI.
            GameSession.FSM.SetState(new LevelLoaderState(UIHelper.GetLoadingUIPath(), GameSession, new ExpeditionsGameState(GameSession, this), "ExpeditionsScene", false, true));
        }

        public void Exit()
        {
            UiManager.Clear();
            GameSession.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession), "TownScene", false, true));
            // _inside is cleared only after the town state has been requested.
            _inside = false;
        }

        public override bool Finish(OfferFinishReason reason)
        {
            // Short-circuits: while inside, base.Finish is never called and false is returned.
            return !_inside && base.Finish(reason);
        }

        public override ModuleInjection GetWidget()
        {
            return new ExpeditionWidgetInjection(this, "ExpeditionWidget", "main_widgets");
        }

        public override void OnLevelWin(Match3ContextBase context)
        {
            var contextType = context.Type;
            // Only wins from expedition levels count, so saga and other contexts leave the data
            // unchanged.
            if (contextType == Match3.Match3ContextType.Expeditions)
            {
                ExpeditionData.LevelsComplete++;
                // Each counted win adds one star, tagged with the source "match3_finish".
                ResourcesManager.AddResource(ExpeditionResource.Stars, 1, 0, "match3_finish");
            }
        }

        public void Save()
        {
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public void Reset()
        {
            ExpeditionData.Reset();
            ResourcesManager.Reset();
            DestructibleObjects.Reset();
            DecorationObjects.Reset();
            BuildingObjects.Reset();
        }

        public int GetRestoreEnergyPrice()
        {
            // The price covers the missing energy. Max 200 and count 150 give 50, and 50 / 17 =
            // 2.94 rounds up to 3 rubies. The rate is held as a float so that the division is not
            // truncated.
            int energy = ExpeditionData.Energy.GetCount();
            int energyDiff = ExpeditionData.Energy.GetMax() - energy;
            float energyInOneRuby = ExpeditionConfig.EnergyPerRuby;

            return Mathf.CeilToInt(energyDiff / energyInOneRuby);
        }

        private void ParseLevels(global::Expeditions.Resources.LevelsKeeper keeper)
        {
            var levelsString = keeper.LevelsString;
            var levels = LevelsLoader.ParseLevels(levelsString);
            Match3LevelsProvider = new Match3LevelsProvider(levelsString, levels, Match3.Match3ContextType.Expeditions);
            
            // Every parsed level is tagged with this model's ID as its group.
            foreach (var levelData in Match3LevelsProvider.GetAllLevels())
            {
                levelData.GetLevelStructure().SetGroupID(ID);
            }
        }

        public List<NotificationManager.NotificationInfo> GetNotificationsToSchedule()
        {
            List<NotificationManager.NotificationInfo> result = new List<NotificationManager.NotificationInfo>();
            // Each refill notification is added only while a refill is still pending. Its delay is
            // the remaining time converted from ticks to milliseconds.
            long ticksToFullFiles = ExpeditionData.LivesState.GetTicksLeftToFullRecharge();
            if (ticksToFullFiles > 0)
            {
                result.Add( new NotificationManager.NotificationInfo
                {
                    Type = NotificationManager.NotificationType.Expeditions_LivesRefill,
                    Title = "notification.expeditions.lives.title",
                    Text = "notification.expeditions.lives.text",
                    DelayMs = (long)TimeSpan.FromTicks(ticksToFullFiles).TotalMilliseconds
                });
            }
            
            long ticksToFullEnergy = ExpeditionData.Energy.GetTicksLeftToFullRecharge();
            if (ticksToFullEnergy > 0)
            {
                result.Add( new NotificationManager.NotificationInfo
                {
                    Type = NotificationManager.NotificationType.Expeditions_EnergyRefill,
                    Title = "notification.expeditions.energy.title",
                    Text = "notification.expeditions.energy.text",
                    DelayMs = (long)TimeSpan.FromTicks(ticksToFullEnergy).TotalMilliseconds
                });
            }

            // GetTimer's value is handled as seconds here: 12 * 60 * 60 = 43200 is subtracted and
            // the rest is multiplied by 1000. A timer of 50000 gives a delay of 6,800,000 ms,
            // twelve hours before it ends. With 43200 or less left, no hurry-up notification is
            // added.
            long ticksToHurryUp = GetTimer();
            if (ticksToHurryUp > 0)
            {
                ticksToHurryUp -= 12 * 60 * 60;
                if (ticksToHurryUp > 0)
                {
                    result.Add( new NotificationManager.NotificationInfo
                    {
                        Type = NotificationManager.NotificationType.Expeditions_HurryUp,
                        Title = "notification.expeditions.hurry_up.title",
                        Text = "notification.expeditions.hurry_up.text",
                        DelayMs = ticksToHurryUp * 1000
                    });
                }
            }
            
            return result;
        }

        public override void AddEntriesToEventChain(EventChainAggregator.EventChainAggregateState state, Action<SelfOrderableEventChain.Entries.ChainEntryBase> addEntry,bool isBuildingComplete)
        {
            base.AddEntriesToEventChain(state, addEntry,isBuildingComplete);
            
            // Town and Welcome aggregations offer the tutorial when it is unfinished and the
            // initial game tutorial is not pending. The timestamp is set and saved before the
            // entry is added, which also resets the daily info check.
            if (state == EventChainAggregator.EventChainAggregateState.Town || state == EventChainAggregator.EventChainAggregateState.Welcome)
            {
            
                if (!TutorialComplete && !GameSession.PlayerProgress.NeedInitialTutorial())
                {
                    ExpeditionData.LastCheckForceShowInfoTime = TimeMachine.Now();
                    GameSession.PlayerProgress.SavePlayerProgress();

                    addEntry.Invoke(new ExpeditionsTownTutorial(this));
                }
            }

            if (TutorialComplete)
            {
                // A completed building always shows the info. Otherwise only Welcome aggregations
                // test the daily rule and the timer rule.
                var needToShow = isBuildingComplete;

                if (!needToShow && state == EventChainAggregator.EventChainAggregateState.Welcome)
                {
                    // Compares calendar dates, so any change of day counts: a check at 23:50 and
                    // one at 00:10 the next day differ by one day.
                    needToShow = TimeMachine.Now().Date.Subtract(ExpeditionData.LastCheckForceShowInfoTime.Date).TotalDays >= 1;
                 
                    if (needToShow)
                    {
                        ExpeditionData.LastCheckForceShowInfoTime = TimeMachine.Now();
                        GameSession.PlayerProgress.SavePlayerProgress();
                    }
                    else
                    {
                        long timerTimeLeft = GetTimer();
                        // Even on the same day, the info is shown when the timer has between 1 and
                        // 86400 left, which is one day in seconds.
                        if (timerTimeLeft > 0 && timerTimeLeft <= 86400) needToShow = true;
                    }
                }

                if (needToShow)
                { 
                    addEntry.Invoke(new ExpeditionsTownInfo(this));
                }
            }
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);

            if (e is global::Expeditions.Map.Events.EnergyEvent)
            {
                // Uses the same three conditions as GetCustomCondition, requesting a manifest
                // refresh whenever an energy event finds them all true. The two tests must change
                // together.
                if (ResourcesManager.Energy.GetCount() < 15 &&
                    ExpeditionSession != null && 
                    ExpeditionSession.TutorialManager.IsCheckpointComplete("Dynamite_Use"))
                {
                    UIEventManager.OnEvent(new ManifestEvent("ManifestEvent.REFRESH"));
                }
            }
        }

        public override string GetCustomCondition()
        {
            // Low energy counts only below 15, and only once a session exists and its Dynamite_Use
            // checkpoint is complete. The null test comes first, so TutorialManager is never read
            // without a session.
            if (ResourcesManager.Energy.GetCount() < 15 &&
                ExpeditionSession != null && 
                ExpeditionSession.TutorialManager.IsCheckpointComplete("Dynamite_Use"))
            {
                return "low-energy";
            }

            return base.GetCustomCondition();
        }
    }
}
