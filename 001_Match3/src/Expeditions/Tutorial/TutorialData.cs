/*
 * Holds the serializable tutorial setup (per-step flags, NPC spawn, animation and despawn entries,
 * and widget unlocks), the saved progress record, and the manager that runs the tutorial over
 * them. The manager's constructor turns every checkpoint's steps into one ordered list, and Init
 * resumes at the saved checkpoint. Each step then reports back through a completion callback,
 * which moves the tutorial to the next list entry. Progress is held in the expedition data. It is
 * saved whenever the current checkpoint changes and when the last step completes. While a step is
 * current, expedition events, cell-visibility changes and widget-availability queries are all
 * answered from that step and the steps before it.
 */
using System;
using Weldavo.Core.Extensions;
using Expeditions.Managers;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Narrative;
using Expeditions.Palette;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Expeditions.Tutorial
{
    [Serializable]
    public class TutorialStepConfigSpawnInfo
    {
        /// <summary>
        /// GetSpawnInfo compares this with == against the brush it is asked about.
        /// </summary>
        public EEBrush Brush;
        public string Id;
        public GridPosition Position;
    }

    [Serializable]
    public class TutorialStepConfigDespawnInfo
    {
        public string Id;
    }

    [Serializable]
    public class TutorialStepConfigAnimInfo
    {
        public string ObjId;
        public string AnimName;
    }


    [Serializable]
    public class TutorialStepConfig
    {
        /// <summary>
        /// Manager code reads the highlight target through TutorialStep.GetObjectToHighlight, so
        /// NextStep only compares those results.
        /// </summary>
        [FoldoutGroup("Map Object")] public string TargetObj;
        [FoldoutGroup("Map Object")] public bool DontFocusOnObject;
        [FoldoutGroup("Map Object")] public bool BlockAllExceptObj;
        [FoldoutGroup("Map Object")] public bool BreakNormalObjectUsage;
        [FoldoutGroup("Map Object")] public bool ForceHideArrowWidget;
        [FoldoutGroup("Map Object")] public bool BlockAutoHideStarsWidget;
        /// <summary>
        /// A non-empty value makes IsWaitForDestroyObj true.
        /// </summary>
        [FoldoutGroup("Map Object")] public string WaitForDestroyObj;

        [FoldoutGroup("Dialogues")] public string DialogueId;
        [FoldoutGroup("Dialogues")] public string BubbleDialogueId;
        [FoldoutGroup("Dialogues")] public bool CompleteAfterBubble;

        [FoldoutGroup("NPC")] public System.Collections.Generic.List<TutorialStepConfigSpawnInfo> Spawn;
        [FoldoutGroup("NPC")] public System.Collections.Generic.List<TutorialStepConfigAnimInfo> Anim;
        [FoldoutGroup("NPC")] public System.Collections.Generic.List<TutorialStepConfigDespawnInfo> Despawn;
        [FoldoutGroup("NPC")] public System.Collections.Generic.List<EEBrush> ControlledNPCs;
        public System.Collections.Generic.List<NPCRotationInfo> RotatedNPCSs;

        /// <summary>
        /// Shown in the inspector only when UniqScenario is Dynamite_Give, through
        /// ShowGrandpaBrush.
        /// </summary>
        [FoldoutGroup("NPC")] [ShowIf(nameof(ShowGrandpaBrush), true)] public EEBrush GrandpaBrush;

        public bool UIDisabled;

        public TutorialUniqScenario UniqScenario;

        [FoldoutGroup("Stuff")] public float DelayBeforeStart;
        [FoldoutGroup("Stuff")] public GridPosition TargetCell;
        [FoldoutGroup("Stuff")] public bool DontDisablePhysicalWindowClose;
        [FoldoutGroup("Stuff")] public bool DontDisableExitGame;
        /// <summary>
        /// Shown in the inspector only when UniqScenario is Dynamite, through
        /// ShowDynamiteSpawnPosition.
        /// </summary>
        [FoldoutGroup("Stuff")] [ShowIf(nameof(ShowDynamiteSpawnPosition), true)]
        public GridPosition DynamiteSpawnPosition;

        /// <summary>
        /// Defaults to -1 for new configs.
        /// </summary>
        [FoldoutGroup("Stuff")] public int ForceEnergy = -1;

        [FoldoutGroup("Camera")] public bool DontBlockCameraMove;
        [FoldoutGroup("Camera")] public CameraManager.CameraFocusSettings Camera_OnStart;
        [FoldoutGroup("Camera")] public CameraManager.CameraFocusSettings Camera_OnEnd;

        /// <summary>
        /// GetAvailabilityChecker reads each unlock flag. A flag set on one step keeps that widget
        /// available on every later step as well.
        /// </summary>
        [FoldoutGroup("Panels Availability")] public bool UnlockQuestsPanel;
        [FoldoutGroup("Panels Availability")] public bool UnlockEnergyPanel;
        [FoldoutGroup("Panels Availability")] public bool UnlockStarsPanel;
        [FoldoutGroup("Panels Availability")] public bool UnlockRubyWidget;
        [FoldoutGroup("Panels Availability")] public bool UnlockLifesWidget;
        [FoldoutGroup("Panels Availability")] public bool UnlockSettingsButton;
        [FoldoutGroup("Panels Availability")] public bool UnlockHomeButton;
        [FoldoutGroup("Panels Availability")] public bool UnlockPlayButton;
        [FoldoutGroup("Panels Availability")] public bool UnlockChargeableDynamiteWidget;
        /// <summary>
        /// FormerlySerializedAs makes Unity load values that were saved under the old field name
        /// into this field.
        /// </summary>
        [FormerlySerializedAs("UnlockDynamitesPanel")] [FoldoutGroup("Panels Availability")] public bool UnlockDynamiteWidget;
        [FoldoutGroup("Panels Availability")] public bool UnlockMailWidget;
        [FoldoutGroup("Panels Availability")] public bool UnlockRegularOfferWidget;

        public bool IsWaitForDestroyObj => !string.IsNullOrEmpty(this.WaitForDestroyObj);

        private bool ShowGrandpaBrush()
        {
            return this.UniqScenario == TutorialUniqScenario.Dynamite_Give;
        }

        private bool ShowDynamiteSpawnPosition()
        {
            return this.UniqScenario == TutorialUniqScenario.Dynamite;
        }
    }

    [Serializable]
    public class TutorialStepConfigWrapper
    {
        public string Id;
        public TutorialStepConfig Config;
    }

    [Serializable]
    public class TutorialBigStepConfig
    {
        /// <summary>
        /// InitCurStep and StartStep compare a step's BigStep.Id with TutorialData.CurCheckpoint,
        /// and that comparison is how a run is resumed.
        /// </summary>
        public string Id;
        public System.Collections.Generic.List<TutorialStepConfigWrapper> Steps;
    }

    [Serializable]
    public class TutorialData
    {
        public bool IsCompleted;
        /// <summary>
        /// An empty value means no checkpoint has been reached yet, so InitCurStep starts at the
        /// first step.
        /// </summary>
        public string CurCheckpoint = "";
    }
    

    public class TutorialManager : ExpeditionManagerBase
    {
        /// <summary>
        /// Sent as the tracked action for a checkpoint when StartStep moves on to a step from a
        /// different checkpoint.
        /// </summary>
        public const string CHECKPOINT_COMPLETE = "checkpoint_complete";
        
        private GameSession _gameSession;
        private ExpeditionSession _expeditionSession;
        private ExpeditionModel _model;
        
        /// <summary>
        /// Read through the model on every access, so changes land straight in the expedition data
        /// that SavePlayerProgress persists.
        /// </summary>
        private TutorialData _data => this._model.ExpeditionData.TutorialData;

        private System.Collections.Generic.List<TutorialStep> _steps;
        private TutorialStep _curStep;

        /// <summary>
        /// True only while the expedition has the tutorial enabled and a step is current. It is
        /// false before Init, after completion, and when no saved checkpoint matches.
        /// </summary>
        public bool IsActive => this._model.ExpeditionConfig.Tutorial && this._curStep != null;

        /// <summary>
        /// Steps are added in checkpoint order, and within each checkpoint in step order. NextStep
        /// relies on this list order as the tutorial sequence. Every step receives OnStepCompleted
        /// as its completion callback.
        /// </summary>
        public TutorialManager(ExpeditionSession expeditionSession)
        {
            this._expeditionSession = expeditionSession;
            this._model = this._expeditionSession.ExpeditionModel;
            this._gameSession = this._model.GameSession;
            
            this._steps = new System.Collections.Generic.List<TutorialStep>();
            this._model.ExpeditionConfig.TutorialConfig.Checkpoints.Do(checkpoint =>
            {
                this._steps.AddRange(checkpoint.Steps.Select(a => new TutorialStep(this._expeditionSession, a, checkpoint, OnStepCompleted)));
            });
        }

        /// <summary>
        /// When the tutorial is inactive, this returns true without asking any step. Otherwise the
        /// current step's answer is returned.
        /// </summary>
        public override bool OnEvent(ExpeditionEvent evt)
        {
            if (!this.IsActive || this._curStep == null)
            {
                return true;
            }
            return this._curStep.OnEvent(evt);
        }

        public override void Dispose()
        {
            this._gameSession = null;
            this._expeditionSession = null;
            this._model = null;
            this._steps = null;
            this._curStep = null;
            this._spawnedObjects.Clear();
            this._spawnedObjects = null;
        }

        /// <summary>
        /// Does nothing when the tutorial is disabled or already completed, which leaves IsActive
        /// false.
        /// </summary>
        public void Init()
        {
            if (!this._model.ExpeditionConfig.Tutorial || this._data.IsCompleted)
            {
                return;
            }

            this.InitCurStep();
        }

        /// <summary>
        /// An empty checkpoint starts at _steps[0], which needs at least one configured step.
        /// Otherwise the run resumes at the first step of the saved checkpoint, so any progress
        /// inside that checkpoint is replayed. An unknown checkpoint starts no step.
        /// </summary>
        private void InitCurStep()
        {
            if (string.IsNullOrEmpty(this._data.CurCheckpoint))
            {
                this.StartStep(this._steps[0]);
                return;
            }

            var checkpoint = this._steps.FirstOrDefault(a => a.BigStep.Id == this._data.CurCheckpoint);
            if (checkpoint != null)
            {
                this.StartStep(checkpoint);
            }
        }

        /// <summary>
        /// Callbacks from any step other than the current one are logged and ignored.
        /// </summary>
        private void OnStepCompleted(TutorialStep step)
        {
            if (this._curStep != step)
            {
                Debug.LogError("_curStep != step");
                return;
            }
            
            // Re-enables the HUD raycaster, records completion, advances to the next step, then
            // respawns NPCs at their current positions. NPCs placed by the new step's start are
            // therefore refreshed as well.
            System.Action<TutorialStep> reallyCompleted = (aStep) =>
            {
                Debug.Log("OnStepCompleted " + step.BigStep.Id + "." + step.ConfigWrapper.Id);
                
                UiManager.GetUI<ExpeditionsHUD>(false).GetComponent<GuiGraphicRaycaster>().enabled = true;
                this._model.Tracker.TrackTutorial(step.BigStep.Id, step.ConfigWrapper.Id + "_complete");
                this.NextStep();
                
                this._expeditionSession.NpcManager.SpawnNPCsToCurrentPositions();
            };

            // Advancing waits until the step's pre-complete actions call back. If those actions
            // are asynchronous, _curStep stays on the finished step until then.
            step.DoPreCompleteActions(() =>
            {
                reallyCompleted(step);
            });
        }

        /// <summary>
        /// Ends the current step, then picks the next index. For example, with 5 steps and the
        /// current step at index 4, the next index is 5 &gt;= 5, so the highlight is reset and the
        /// tutorial completes.
        /// </summary>
        private void NextStep()
        {
            if (this._curStep != null)
                this._curStep.OnEnd();
            var nextStepIndex = 0;
            if (this._curStep != null)
            {
                nextStepIndex = this._steps.IndexOf(this._curStep) + 1;
            }

            if (nextStepIndex >= this._steps.Count)
            {
                if (this._curStep != null && this._curStep.HighlightedObject != null)
                    this._curStep.ResetHighlight();
                this._curStep = null;
                OnTutorialCompleted();
            }
            else
            {
                var nextStep = this._steps[nextStepIndex];
                // The highlight is reset when the next step highlights a different object. When
                // both steps target the same object, it stays highlighted across the transition.
                if (this._curStep == null || nextStep == null || (this._curStep.HighlightedObject != null && nextStep.GetObjectToHighlight() != this._curStep.HighlightedObject))
                    this._curStep.ResetHighlight();
                
                StartStep(nextStep);
            }
        }

        /// <summary>
        /// Sets the completed flag and saves it, so Init skips the tutorial on later sessions.
        /// </summary>
        private void OnTutorialCompleted()
        {
            this._data.IsCompleted = true;
            this._gameSession.PlayerProgress.SavePlayerProgress(false);
        }

        /// <summary>
        /// _curStep and the checkpoint are updated and saved before the game-state check. A step
        /// started outside ExpeditionsGameState is therefore current, and IsActive is true, but its
        /// OnStart and start tracking do not run.
        /// </summary>
        private void StartStep(TutorialStep step)
        {
            this._curStep = step;
            if (this._data.CurCheckpoint != this._curStep.BigStep.Id)
            {
                // The previous checkpoint is tracked as complete only if one was set. The first
                // checkpoint of a fresh run sends no completion event.
                if (!string.IsNullOrEmpty(this._data.CurCheckpoint))
                    this._model.Tracker.TrackTutorial(this._data.CurCheckpoint, CHECKPOINT_COMPLETE);
                this._data.CurCheckpoint = this._curStep.BigStep.Id;
                this._gameSession.PlayerProgress.SavePlayerProgress(false);
            }

            if (this._model.GameSession.FSM.State as ExpeditionsGameState == null)
            {
                Debug.Log("Can't start step, not in ExpeditionsGameState");
                return;
            }

            this._model.Tracker.TrackTutorial(step.BigStep.Id, step.ConfigWrapper.Id + "_start");
            this._curStep.OnStart();
            // Panel availability depends on which step is current, so the HUD is refreshed after
            // each step starts.
            this._expeditionSession.ExpeditionModel.UIHelper.GetHUDUI(hud =>
            {
                hud.UpdatePanelsAvailability();
            });
        }
        
        /// <summary>
        /// Searched first by GetSpawnedObject, ahead of the objects manager's lists.
        /// </summary>
        private System.Collections.Generic.List<EEMapObject> _spawnedObjects = new System.Collections.Generic.List<EEMapObject>();
        
        public void AddSpawnedObject(EEMapObject obj)
        {
            this._spawnedObjects.Add(obj);
        }

        public EEMapObject GetSpawnedObject(string id)
        {
            return this.GetSpawnedObject((obj) => obj.Id == id);
        }

        public EEMapObject GetSpawnedObject(EEBrush brush)
        {
            // Brushes match when their GetVirtualHashCode values are equal.
            return this.GetSpawnedObject((obj) => obj.BrushAsset.GetVirtualHashCode() == brush.GetVirtualHashCode());
        }

        /// <summary>
        /// Searches spawned objects, then Objects, then DynamicObjects, then
        /// CurrentAvailableObjects. It returns the first non-null object that passes the filter, or
        /// null if none does.
        /// </summary>
        public EEMapObject GetSpawnedObject(System.Func<EEMapObject, bool> filter)
        {
            System.Func<System.Collections.Generic.List<EEMapObject>, EEMapObject> filterer = (lst) => lst.FirstOrDefault(a => a != null && filter(a));
            
            return filterer(this._spawnedObjects)
                   ?? filterer(this._expeditionSession.ObjectsManager.Objects)
                   ?? filterer(this._expeditionSession.ObjectsManager.DynamicObjects)
                   ?? filterer(this._expeditionSession.ObjectsManager.CurrentAvailableObjects);
        }

        /// <summary>
        /// Only changes that leave the cell visible are passed on to the current step.
        /// </summary>
        public void OnCellStateChanged(GridPosition position, Map.Exploration.VisibilityState newState)
        {
            if (!newState.IsVisible())
                return;
            if (this._curStep != null)
            {
                this._curStep.OnCellBecameVisible(position);
            }
        }

        /// <summary>
        /// Each value except None matches one Unlock flag in TutorialStepConfig.
        /// </summary>
        public enum TutorialWidgetType
        {
            None,
            Quests,
            Energy,
            Stars,
            Ruby,
            Life,
            Settings,
            Home,
            Play,
            ChargeableDynamite,
            Dynamite,
            Mail,
            RegularOffer,
        }

        /// <summary>
        /// Returns true when no step is current, which covers before Init, after completion, and a
        /// disabled tutorial. None throws ArgumentException.
        /// </summary>
        public bool IsWidgetAvailable(TutorialWidgetType widgetType)
        {
            return this.IsTrueOnAnyPreviousStep(this.GetAvailabilityChecker(widgetType));
        }

        private System.Func<TutorialStep, bool> GetAvailabilityChecker(TutorialWidgetType widgetType)
        {
            switch (widgetType)
            {
                case TutorialWidgetType.Quests:
                    return (step) => step.Config.UnlockQuestsPanel;
                case TutorialWidgetType.Energy:
                    return (step) => step.Config.UnlockEnergyPanel;
                case TutorialWidgetType.Stars:
                    return (step) => step.Config.UnlockStarsPanel;
                case TutorialWidgetType.Ruby:
                    return (step) => step.Config.UnlockRubyWidget;
                case TutorialWidgetType.Life:
                    return (step) => step.Config.UnlockLifesWidget;
                case TutorialWidgetType.Settings:
                    return (step) => step.Config.UnlockSettingsButton;
                case TutorialWidgetType.Home:
                    return (step) => step.Config.UnlockHomeButton;
                case TutorialWidgetType.Play:
                    return (step) => step.Config.UnlockPlayButton;
                case TutorialWidgetType.ChargeableDynamite:
                    return (step) => step.Config.UnlockChargeableDynamiteWidget;
                case TutorialWidgetType.Dynamite:
                    return (step) => step.Config.UnlockDynamiteWidget;
                case TutorialWidgetType.Mail:
                    return (step) => step.Config.UnlockMailWidget;
                case TutorialWidgetType.RegularOffer:
                    return (step) => step.Config.UnlockRegularOfferWidget;
                case TutorialWidgetType.None:
                default:
                    throw new ArgumentException();
            }
        }
        
        /// <summary>
        /// Walks the steps in order up to and including the current one. For example, if Energy is
        /// unlocked on step 2, it is available on steps 2 through 5 and later, but not on step 1.
        /// </summary>
        private bool IsTrueOnAnyPreviousStep(System.Func<TutorialStep, bool> checker)
        {
            if (this._curStep == null)
            {
                return true;
            }

            foreach (var step in this._steps)
            {
                if (step == this._curStep)
                {
                    return checker(step);
                }
                
                if (checker(step))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks backwards from the given step to the first one and returns the nearest entry for
        /// the brush. The latest earlier spawn setting for that brush is used. A step not in the
        /// list gives index -1, so the loop does not run and null is returned.
        /// </summary>
        public TutorialStepConfigSpawnInfo GetSpawnInfo(TutorialStep step, EEBrush brush)
        {
            for (int i = this._steps.IndexOf(step); i >= 0; i--)
            {
                var info = this._steps[i].Config.Spawn.FirstOrDefault(a => a.Brush == brush);
                if (info != null)
                {
                    return info;
                }
            }

            return null;
        }

        public bool IsCheckpointComplete(string checkpoint)
        {
            // A checkpoint counts as complete when FindCheckpoint gives it a smaller value than
            // the saved current checkpoint, or when the whole tutorial is done. The current
            // checkpoint itself is not complete.
            return this._data.IsCompleted || this._model.ExpeditionConfig.TutorialConfig.FindCheckpoint(checkpoint) < this._model.ExpeditionConfig.TutorialConfig.FindCheckpoint(this._data.CurCheckpoint);
        }

        /// <summary>
        /// Ends the current step and jumps to the last step. The tutorial finishes once that step
        /// reports completion through OnStepCompleted.
        /// </summary>
        public void DBG_Complete()
        {
            this._curStep?.OnEnd();
            this.StartStep(this._steps.Last());
        }
    }
}
