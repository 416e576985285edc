/*
 * Runs one configured tutorial step inside an expedition session. OnStart takes manual control of
 * the step's NPCs, blocks the event system for the configured start delay and moves the camera. It
 * then applies the configured spawns, despawns, highlights, bubbles, click filters and
 * scenario-specific UI setup. While the step is active, OnEvent takes expedition events, filters
 * input and detects the condition that finishes the step, and OnCellBecameVisible handles cell
 * reveals. Completion goes through the callback given to the constructor, and CallComplete ignores
 * it once DoPreCompleteActions has run. OnEnd undoes most of the setup: NPC movement, tutorial
 * hands, click filters, exit handlers and camera input.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Unity.Extensions;
using DG.Tweening;
using Expeditions.ExpeditionsInput;
using Expeditions.Managers;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Narrative;
using Expeditions.Palette;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI;
using LoadableContent.Expeditions.UI.Building;
using LoadableContent.Expeditions.UI.Quests;
using UI;
using UnityEngine;

namespace Expeditions.Tutorial
{
    /// <summary>
    /// Holds one step's config and drives its lifecycle. The public ConfigWrapper, Config and
    /// BigStep fields are readonly and are set once in the constructor.
    /// </summary>
    public class TutorialStep
    {
        /// <summary>
        /// Target id that GetObjectToHighlight treats as deliberately absent: when no spawned
        /// object has this id, it returns null without logging an error.
        /// </summary>
        private const string UNEXISTING_OBJECT_ID = "UNEXISTING_OBJECT";
        
        private readonly ExpeditionSession _expeditionSession;

        public readonly TutorialStepConfigWrapper ConfigWrapper;
        public readonly TutorialStepConfig Config;
        private readonly Action<TutorialStep> _onComplete;
        public readonly TutorialBigStepConfig BigStep;
        private readonly ExpeditionModel _model;
        
        /// <summary>
        /// Set by DoPreCompleteActions. Once true, CallComplete stops reporting completion while
        /// the end camera move runs.
        /// </summary>
        private bool _isWaitForComplete;
        /// <summary>
        /// Cleared by ResetHighlight. OnEvent resets the highlight when a UseObject event targets
        /// this object, and OnEnd closes the highlight UI only while this is null.
        /// </summary>
        public EEMapObject HighlightedObject;

        public TutorialStep(
            ExpeditionSession expeditionSession,
            TutorialStepConfigWrapper configWrapper,
            TutorialBigStepConfig bigStep,
            Action<TutorialStep> onComplete
        )
        {
            _expeditionSession = expeditionSession;

            // Cached because OnStart_AfterCameraMove and OnEnd read the game state machine and UI
            // helper through the model.
            _model = _expeditionSession.ExpeditionModel;

            ConfigWrapper = configWrapper;
            Config = ConfigWrapper.Config;
            _onComplete = onComplete;
            BigStep = bigStep;
        }

        /// <summary>
        /// Sets manual movement for every controlled NPC and every spawned brush before anything
        /// else. The event system blocker is raised with this step as owner and lowered in the
        /// deferred callback, so input is blocked for DelayBeforeStart. The rest of the start runs
        /// only after that delay and a camera move.
        /// </summary>
        public void OnStart()
        {
            Debug.Log($"Start step {BigStep.Id}.{ConfigWrapper.Id}");

            foreach (EEBrush npcBrush in Config.ControlledNPCs)
            {
                _expeditionSession.NpcManager.SetMovementControl(npcBrush, NPCManager.MovementControlType.Manual);
            }

            foreach (TutorialStepConfigSpawnInfo spawnInfo in Config.Spawn)
            {
                _expeditionSession.NpcManager.SetMovementControl(spawnInfo.Brush, NPCManager.MovementControlType.Manual);
            }
            
            EventSystemController.IncreaseBlockerCount(this);
            CommonUtils.RunDeffered(Config.DelayBeforeStart, () =>
            {
                EventSystemController.DecreaseBlockerCount(this);
                OnStart_AfterDelay();
            });
        }

        /// <summary>
        /// Moves the camera to Config.Camera_OnStart. Setup continues in OnStart_AfterCameraMove
        /// only when the camera move's callback fires.
        /// </summary>
        private void OnStart_AfterDelay()
        {
            _expeditionSession.CameraManager.FocusOn(Config.Camera_OnStart, OnStart_AfterCameraMove);
        }

        /// <summary>
        /// Applies the configuration in a fixed order. First come the highlight and camera block
        /// and the early completion checks. Then NPC spawning, despawns, spawns, rotations and
        /// animations, and finally the UI and scenario setup. Several branches complete the step
        /// and return early, which skips everything after them.
        /// </summary>
        private void OnStart_AfterCameraMove()
        {
            // Stops if the state machine is no longer in ExpeditionsGameState when the camera
            // arrives; nothing is set up then.
            if (_model.GameSession.FSM.State as ExpeditionsGameState == null)
            {
                return;
            }
            
            // A Delay step has no content of its own: it finishes as soon as the start delay and
            // the camera move are done.
            if (Config.UniqScenario == TutorialUniqScenario.Delay)
            {
                CallComplete();
                return;
            }
            
            // Fetched once and captured by the deferred HUD callbacks below.
            ExpeditionsHUD hud = UiManager.GetUI<ExpeditionsHUD>();

            // Reset to false in OnEnd.
            if (Config.BlockAutoHideStarsWidget)
            {
                _expeditionSession.WidgetsScreen.AutoHideStarsWidgetsIsBlocked = true;
            }
            
            if (!string.IsNullOrEmpty(Config.TargetObj))
            {
                // GetObjectToHighlight returns null if the target was never spawned. In that case
                // no focus, camera block or highlight happens.
                EEMapObject mapObj = GetObjectToHighlight();
                if (mapObj != null)
                {
                    if (!Config.DontFocusOnObject)
                    {
                        // Sends a FindObjectComplete event carrying only the target, with
                        // ForceHideArrowWidget passed through.
                        _expeditionSession.SendEvent(
                            new FindObjectComplete(
                                new List<EEMapObject>()
                                {
                                    mapObj
                                },
                                true,
                                Config.ForceHideArrowWidget
                            )
                        );
                    }

                    if (!Config.DontBlockCameraMove)
                    {
                        // Only drag input is blocked here. OnEnd unblocks all camera inputs.
                        BlockCamera();
                    }

                    Highlight(mapObj);
                }
            }

            // If the object this step waits on is already missing from the tutorial spawns, the
            // step completes immediately. Otherwise it waits for a CompleteObjects or
            // DespawnObjects event in OnEvent.
            if (Config.IsWaitForDestroyObj && _expeditionSession.TutorialManager.GetSpawnedObject(Config.WaitForDestroyObj) == null)
            {
                CallComplete();
                return;
            }
            
            foreach (EEBrush npcBrush in Config.ControlledNPCs)
            {
                _expeditionSession.NpcManager.SetMovementControl(npcBrush, NPCManager.MovementControlType.Manual);
                
                // NPCs listed in Spawn are placed by the Spawn loop below, so they are skipped
                // here. Other NPCs are placed only if TutorialManager has spawn info for this step
                // and brush.
                if (Config.Spawn.Any(a => a.Brush == npcBrush)) continue;

                var spawnInfo = _expeditionSession.TutorialManager.GetSpawnInfo(this, npcBrush);
                if (spawnInfo != null) Spawn(spawnInfo);
            }
            
            foreach (TutorialStepConfigDespawnInfo despawnInfo in Config.Despawn)
            {
                // Despawn ids refer to objects registered by earlier Spawn calls. An unknown id is
                // logged and skipped without stopping the loop.
                EEMapObject elementToDespawn = _expeditionSession.TutorialManager.GetSpawnedObject(despawnInfo.Id);

                if (elementToDespawn == null)
                {
                    Debug.LogError($"Can't find object {despawnInfo.Id}");
                }
                else
                {
                    // Removes the object from the map, then announces it with DespawnObjects. That
                    // is the same event type OnEvent checks when IsWaitForDestroyObj is set.
                    _expeditionSession.MapView.Map.Despawn(elementToDespawn);
                    _expeditionSession.SendEvent(new DespawnObjects(elementToDespawn, false));
                }
            }

            foreach (TutorialStepConfigSpawnInfo spawnInfo in Config.Spawn)
            {
                Spawn(spawnInfo);
            }
            
            // Only entries whose rotation has ChangeAngle set are applied, and the NPC is rotated
            // under manual control.
            foreach (NPCRotationInfo npcRotationInfo in Config.RotatedNPCSs)
            {
                if (npcRotationInfo.Rotation.ChangeAngle)
                {
                    _expeditionSession.NpcManager.ChangeNPCRotation(
                        npcRotationInfo.Brush,
                        npcRotationInfo.Rotation.Angle,
                        NPCManager.MovementControlType.Manual
                    );
                }
            }
            
            // An animation step plays the named animation on every child Animator of each listed
            // object, then completes at once. None of the UI, bubble, dialogue or exit-handler
            // setup below runs for it.
            if (Config.Anim.Count > 0)
            {
                foreach (TutorialStepConfigAnimInfo animInfo in Config.Anim)
                {
                    EEMapObject element = _expeditionSession.TutorialManager.GetSpawnedObject(animInfo.ObjId);
                    _expeditionSession.VisualManager.GetVisual(element).GetComponentsInChildren<Animator>()
                        .Do(a =>
                        {
                            a.Play(animInfo.AnimName);
                        });
                }

                CallComplete();
                return;
            }

            // Leaves no HUD element clickable. The hud.ResetClickFilter call in OnEnd clears this.
            if (Config.UIDisabled)
            {
                DisableAllHud();
            }

            if (!string.IsNullOrEmpty(Config.BubbleDialogueId))
            {
                // For Building steps the bubble is shown later, when OnEvent receives
                // BuildingUIInitialized.
                if (Config.UniqScenario != TutorialUniqScenario.Building)
                {
                    ShowBubble();
                }
            }

            if (Config.UniqScenario == TutorialUniqScenario.Quests)
            {
                // Waits until the HUD has finished tweening in. The quests widget then becomes the
                // only clickable HUD element and is highlighted together with its hand object.
                DoAfterHudTweenedIn(() =>
                {
                    hud.SetClickFilter(hud.QuestsWidget.gameObject);
                    hud.QuestsWidget.TUTORIAL_TEMP_Hand.SetActive(true);
                    Highlight(hud.QuestsWidget.gameObject, false, hud, true, true, null, hud.QuestsWidget.TUTORIAL_TEMP_Hand);
                });
            }

            // -1 means no forced value. Otherwise the difference is added so energy lands on
            // ForceEnergy: with 3 current and ForceEnergy 10, 7 is added; with 12 current, -2 is
            // added.
            if (Config.ForceEnergy != -1)
            {
                EnergyValue energy = _expeditionSession.ExpeditionModel.ExpeditionData.Energy;

                int currentEnergyCount = energy.GetCurrent();
                int energyToAdd = Config.ForceEnergy - currentEnergyCount;
                
                energy.Add(energyToAdd);

                
                // Reports the change with the delta, the count after the change, and the tutorial
                // source tag.
                Events.UIEvents.UIEventManager.OnEvent(
                    new Events.UIEvents.ItemCountChangedEvent(
                        ExpeditionResource.Energy.ToString(), 
                        energyToAdd,
                        energy.GetCount(),
                        0, 
                        "expedition_tutorial"));
            }

            // Opens the energy panel with a callback that clears the highlight and completes the
            // step. Only the free buy button accepts clicks, miss-click closing is blocked, and
            // the energy widget's GraphicRaycaster is turned off; OnEnd reverts these.
            if (Config.UniqScenario == TutorialUniqScenario.Energy)
            {
                DoAfterHudTweenedIn(() =>
                {
                    hud.ShowEnergyPanel(_expeditionSession.ExpeditionModel, () =>
                    {
                        ResetHighlight();
                        CallComplete();
                    }, true);
                    hud.EnergyPanel.TUTORIAL_TEMP_Hand.SetActive(true);
                    hud.SetClickFilter(hud.EnergyPanel.BuyBtn_Free);
                    hud.EnergyPanel.CloseByMissClickBlocked = true;
                    
                    // No main target is passed. The panel and the energy widget are highlighted
                    // together, and the panel object also serves as the highlight's click filter.
                    Highlight(null,  true, hud, true, true, hud.EnergyPanel.PanelGO,  hud.EnergyPanel.PanelGO, hud.EnergyWidget.gameObject);
                    if (hud.EnergyWidget.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
                    {
                        hud.EnergyWidget.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
                    }
                });
            }

            switch (Config.UniqScenario)
            {
                case TutorialUniqScenario.Dynamite_Give:
                {
                    // Gives one dynamite to the object spawned for GrandpaBrush, falling back to
                    // the object spawned for MapResources.CharacterBrush. The step completes later
                    // on ResourceFlyAnimationFinished.
                    EEMapObject target = _expeditionSession.TutorialManager.GetSpawnedObject(Config.GrandpaBrush) 
                                             ?? _expeditionSession.TutorialManager.GetSpawnedObject(_expeditionSession.MapResources.CharacterBrush);
                    _expeditionSession.SendEvent(
                        new GiveResources(target, new ResourceValue(ExpeditionResource.Dynamite, 1), "expedition_tutorial")
                        );
                }
                break;
                
                case TutorialUniqScenario.Dynamite:
                {
                    // After the HUD tween, only the dynamite button is clickable and its cancel
                    // button is hidden. The dynamite spawn position is overridden when configured,
                    // and moving dynamite is blocked. OnEnd restores all of these, and the next
                    // stage starts when OnEvent sees a gizmo DynamiteCreated.
                    DoAfterHudTweenedIn(() =>
                    {
                        hud.DynamitesPanel.Cancel.SetActive(false);
                        hud.DynamitesPanel.TUTORIAL_TEMP_Hand.SetActive(true);
                        hud.SetClickFilter(hud.DynamitesPanel.Dymamite.gameObject);

                        if (Config.DynamiteSpawnPosition.ValueSetted)
                        {
                            _expeditionSession.DynamiteManager.OverrideSpawnPosition = Config.DynamiteSpawnPosition;
                        }

                        _expeditionSession.DynamiteManager.IsDynamiteMoveBlocked = true;
                        Highlight(hud.DynamitesPanel.Dymamite.gameObject, false, hud, true, false, null, hud.DynamitesPanel.TUTORIAL_TEMP_Hand);
                    });
                }
                break;
            }

            // If the target cell is already visible in the current exploration mask, the step
            // completes now. Otherwise OnCellBecameVisible completes it when the cell is revealed.
            if (Config.TargetCell.ValueSetted)
            {
                if (_expeditionSession.ExplorationManager.Current.MaskFull[Config.TargetCell.X, Config.TargetCell.Y].IsVisible())
                {
                    CallComplete();
                }
            }

            // The dialogue's close callback invokes the completion callback directly rather than
            // through CallComplete, so _isWaitForComplete does not hold it back.
            if (!string.IsNullOrEmpty(Config.DialogueId))
            {
                _expeditionSession.DialoguesManager.ShowDialogue(Config.DialogueId, () =>
                {
                    _onComplete?.Invoke(this);
                });
            }

            // Exit and window-close handlers are disabled unless the config opts out. OnEnd
            // restores each one under the same flag.
            if (!Config.DontDisableExitGame)
            {
                (_model.GameSession.FSM.State as ExpeditionsGameState)?.DisableExitExpeditionsHandler();
            }
            
            if (!Config.DontDisablePhysicalWindowClose)
            {
                (_model.GameSession.FSM.State as ExpeditionsGameState)?.DisableCloseUIHandler();
            }
        }
        
        /// <summary>
        /// Runs the action once the HUD finishes tweening in, or immediately if no tween is in
        /// progress. Input stays blocked until the action runs. The wrapper clears
        /// OnTweenInCompleted before running, so a stored wrapper fires only once.
        /// </summary>
        private void DoAfterHudTweenedIn(Action action)
        {
            ExpeditionsHUD hud = UiManager.GetUI<ExpeditionsHUD>();

            EventSystemController.IncreaseBlockerCount(this);
            Action actionWrapper = () =>
            {
                hud.OnTweenInCompleted = null;
                EventSystemController.DecreaseBlockerCount(this);
                action?.Invoke();
            };
            
            if (hud.IsTweenInInProgress)
            {
                hud.OnTweenInCompleted = actionWrapper;
            }
            else
            {
                actionWrapper?.Invoke();
            }
        }

        /// <summary>
        /// Looks up Config.TargetObj among tutorial-spawned objects. Returns null for an empty id
        /// or a missing object.
        /// </summary>
        public EEMapObject GetObjectToHighlight()
        {
            if (!string.IsNullOrEmpty(Config.TargetObj))
            {
                EEMapObject mapObj = _expeditionSession.TutorialManager.GetSpawnedObject(Config.TargetObj);
                if (mapObj != null)
                {
                    return mapObj;
                }

                if (Config.TargetObj != UNEXISTING_OBJECT_ID)
                {
                    Debug.LogError($"Can't find object '{Config.TargetObj}'");
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Completes the step when the revealed cell matches Config.TargetCell on both X and Y.
        /// </summary>
        public void OnCellBecameVisible(GridPosition position)
        {
            if (Config.TargetCell.X == position.X &&
                Config.TargetCell.Y == position.Y)
            {
                CallComplete();
            }
        }

        /// <summary>
        /// Reverses the setup done by OnStart and OnEvent. Like the start path, it does nothing
        /// unless the state machine is in ExpeditionsGameState. Spawned brushes regain automatic
        /// movement only if they are NPCs.
        /// </summary>
        public void OnEnd()
        {
            if (_model.GameSession.FSM.State as ExpeditionsGameState == null)
            {
                return;
            }
            
            ExpeditionsHUD hud = UiManager.GetUI<ExpeditionsHUD>();

            if (Config.BlockAutoHideStarsWidget)
            {
                _expeditionSession.WidgetsScreen.AutoHideStarsWidgetsIsBlocked = false;
            }
            
            foreach (var npcBrush in Config.ControlledNPCs)
            {
                _expeditionSession.NpcManager.SetMovementControl(npcBrush, NPCManager.MovementControlType.Auto);
            }
            
            foreach (TutorialStepConfigSpawnInfo spawnInfo in Config.Spawn)
            {
                if (_expeditionSession.NpcManager.IsNPC(spawnInfo.Brush))
                {
                    _expeditionSession.NpcManager.SetMovementControl(spawnInfo.Brush, NPCManager.MovementControlType.Auto);
                }
            }

            if (Config.UniqScenario == TutorialUniqScenario.Quests)
            {
                hud.QuestsWidget.TUTORIAL_TEMP_Hand.SetActive(false);
            }

            // Hides all bubbles when this step used one.
            if (!string.IsNullOrEmpty(Config.BubbleDialogueId))
            {
                DialoguesManager.HideAll();
            }
            
            if (Config.UniqScenario == TutorialUniqScenario.Energy)
            {
                hud.EnergyPanel.TUTORIAL_TEMP_Hand.SetActive(false);
                hud.EnergyPanel.CloseByMissClickBlocked = false;
                if (hud.EnergyWidget.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
                {
                    hud.EnergyWidget.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
                }
            }

            if (Config.UniqScenario == TutorialUniqScenario.Building
                || Config.UniqScenario == TutorialUniqScenario.Building_2)
            {
                // Both build scenarios clear the build UI's click filter, both hands and the
                // physical-close block, whichever of them was set.
                var buildUI = UiManager.GetUI<BuildUI>();
                buildUI.ResetClickFilter();
                buildUI.TUTORIAL_TEMP_Hand.SetActive(false);
                buildUI.TUTORIAL_TEMP_Hand_2.SetActive(false);
                buildUI.ResetPhysicalClosable();
                ResetHighlight();
            }

            if (Config.UniqScenario == TutorialUniqScenario.GameCycle_1)
            {
                // The select-level UI may not exist, so it is null-checked before its hand and
                // click filter are cleared.
                var slecteLevelUI = UiManager.GetUI<ExpeditionsSelectLevelUI>();
                if (slecteLevelUI != null)
                {
                    slecteLevelUI.TUTORIAL_TEMP_Hand.SetActive(false);
                    slecteLevelUI.ResetClickFilter();
                    ResetHighlight();
                }
            }

            if (Config.UniqScenario == TutorialUniqScenario.Dynamite)
            {
                hud.DynamitesPanel.Cancel.SetActive(true);
                hud.DynamitesPanel.TUTORIAL_TEMP_Hand.SetActive(false);
                hud.ResetClickFilter();
                _expeditionSession.DynamiteManager.OverrideSpawnPosition = null;
                _expeditionSession.DynamiteManager.IsDynamiteMoveBlocked = false;
                ResetHighlight();
            }

            // Restores only the handlers that OnStart disabled, using the same config flags.
            if (!Config.DontDisableExitGame)
            {
                (_model.GameSession.FSM.State as ExpeditionsGameState)?.RestoreExitExpeditionsHandler();   
            }
            
            if (!Config.DontDisablePhysicalWindowClose)
            {
                (_model.GameSession.FSM.State as ExpeditionsGameState)?.RestoreCloseUIHandler();
            }
            
            // Runs for every step: the HUD click filter is cleared and all camera inputs are
            // unblocked, whether or not this step set them.
            hud.ResetClickFilter();
            UnblockCamera();
            if (HighlightedObject == null)
            {
                ResetHighlight();
            }
        }

        /// <summary>
        /// Marks the step as finishing so later CallComplete calls are ignored. Then moves the
        /// camera to Config.Camera_OnEnd and runs callback when the move finishes.
        /// </summary>
        public void DoPreCompleteActions(Action callback)
        {
            _isWaitForComplete = true;
            _expeditionSession.CameraManager.FocusOn(Config.Camera_OnEnd, callback);
        }

        /// <summary>
        /// Completion path that respects _isWaitForComplete. Some handlers invoke _onComplete
        /// directly instead.
        /// </summary>
        private void CallComplete()
        {
            if (_isWaitForComplete)
            {
                return;
            }
            
            _onComplete?.Invoke(this);
        }

        /// <summary>
        /// Handles one expedition event for this step. Returns false for events it filters out:
        /// clicks in the dynamite scenario, clicks under BreakNormalObjectUsage, non-target clicks
        /// and inputs under BlockAllExceptObj, and drag or relocate events in the dynamite
        /// scenario. Every other event returns true after any step logic runs.
        /// </summary>
        public bool OnEvent(ExpeditionEvent evt)
        {
            ExpeditionsHUD hud = UiManager.GetUI<ExpeditionsHUD>();

            if (evt as ClickObject is var clickObject && clickObject != null)
            {
                if (Config.UniqScenario == TutorialUniqScenario.Dynamite)
                {
                    return false;
                }

                // A user click on the target completes the step, but every click, the target's
                // included, returns false.
                if (Config.BreakNormalObjectUsage)
                {
                    if (Config.TargetObj == clickObject.MapObject.Id && clickObject.ByUser)
                    {
                        _onComplete(this);
                    }

                    return false;
                }

                // A user click on the target returns true at once, skipping all later checks. It
                // completes the step here unless the step waits for the object's destruction
                // instead.
                if (Config.BlockAllExceptObj)
                {
                    if (Config.TargetObj == clickObject.MapObject.Id && clickObject.ByUser)
                    {
                        if (!Config.IsWaitForDestroyObj)
                        {
                            _onComplete(this);
                        }

                        return true;
                    }

                    return false;
                }
            }

            // For raw input under BlockAllExceptObj, only object clicks pass, and only if their
            // grid cell holds the target id on the Main, Hidden, SubMain or Overlay layer. Any
            // other input returns false.
            if (evt as OnInput is var onInput && onInput != null && Config.BlockAllExceptObj)
            {
                if (Config.UniqScenario == TutorialUniqScenario.Dynamite)
                {
                    return false;
                }
                
                string targetObjId = Config.TargetObj;
                if (onInput.ObjectClicked)
                {
                    GridPosition clickedPos = onInput.GridElement.ClickedGridElement();
                    bool anyCorrect = _expeditionSession.ObjectsManager.CurrentObjects.Get(clickedPos, MapLayer.Main, MapLayer.Hidden, MapLayer.SubMain, MapLayer.Overlay)
                        .Where(mapObject => mapObject != null)
                        .ToList()
                        .Any(obj => obj.Id == targetObjId);

                    if (!anyCorrect)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Using the highlighted map object closes the highlight.
            if (evt as UseObject is var useObject && useObject != null && HighlightedObject != null && useObject.MapObject == HighlightedObject)
            {
                ResetHighlight();
            }
            
            // When the quest animation finishes, the quests UI stops accepting clicks and physical
            // closing, and the quests tutorial UI is shown.
            if (evt as QuestsUIQuestAnimationCompleted is var questWasCompleted && questWasCompleted != null && Config.UniqScenario == TutorialUniqScenario.Quests)
            {
                QuestsUI questsUI = UiManager.GetUI<QuestsUI>();
                questsUI.SetClickFilter(_ => false);
                questsUI.SetPhysicalClosable(false);

                _model.UIHelper.GetQuestsTutorialUI((ui) =>
                {
                    ui.Initialize(_model);
                    ui.InstantShow();
                });
            }
            
            // Closing the quests UI restores its click filter and closability and completes the
            // step directly.
            if (evt as QuestsUIClosed is var questsUIClosed && questsUIClosed != null && Config.UniqScenario == TutorialUniqScenario.Quests)
            {
                QuestsUI questsUI = UiManager.GetUI<QuestsUI>();
                questsUI.ResetClickFilter();
                questsUI.ResetPhysicalClosable();
                _onComplete.Invoke(this);
            }
            
            // A quest widget click is tracked, and the bubble, hand and highlight are removed.
            if (evt as QuestWidgetClicked is var questWidgetClicked && questWidgetClicked != null && Config.UniqScenario == TutorialUniqScenario.Quests)
            {
                _model.Tracker.TrackTutorial(BigStep.Id, "icon_click");
                
                DialoguesManager.HideAll();
                hud.QuestsWidget.TUTORIAL_TEMP_Hand.SetActive(false);
                ResetHighlight();
            }

            // Completes when the awaited id appears among completed objects or despawned elements.
            // Any other event type leaves complete false.
            if (Config.IsWaitForDestroyObj)
            {
                bool complete = false;
                switch (evt)
                {
                    case CompleteObjects completeObjects:
                    {
                        foreach (EEMapObject mapObject in completeObjects.MapObjects)
                        {
                            if (Config.WaitForDestroyObj == mapObject.Id)
                            {
                                complete = true;
                            }
                        }
                    }
                        break;
                    case DespawnObjects despawnObjects:
                    {
                        if (despawnObjects.Elements.Any(a => a.Id == Config.WaitForDestroyObj))
                        {
                            complete = true;
                        }
                    }
                        break;
                }

                if (complete)
                {
                    CallComplete();
                }
            }

            // Closing the build UI completes either build scenario directly.
            if (evt as BuildingUIClosed is var closeBuildingUi && closeBuildingUi != null)
            {
                if (Config.UniqScenario == TutorialUniqScenario.Building
                    || Config.UniqScenario == TutorialUniqScenario.Building_2)
                {
                    _onComplete.Invoke(this);
                }
            }

            if (evt as BuildingUIInitialized is var initBuildingUi && initBuildingUi != null)
            {
                // The first build scenario blocks physical closing, shows the deferred bubble,
                // then limits clicks to the ListView entry at index 2 and highlights it with the
                // second hand.
                if (Config.UniqScenario == TutorialUniqScenario.Building)
                {
                    BuildUI buildUI = UiManager.GetUI<BuildUI>();
                    buildUI.SetPhysicalClosable(false);
                    
                    Action action = () =>
                    {
                        GameObject buildBtn = buildUI.ListView[2].gameObject;
                        buildUI.SetClickFilter(buildBtn);
                        buildUI.TUTORIAL_TEMP_Hand_2.SetActive(true);
                        Highlight(buildBtn, true, buildUI, false, false, null, buildUI.TUTORIAL_TEMP_Hand_2);
                    };
                    
                    if (!string.IsNullOrEmpty(Config.BubbleDialogueId))
                    {
                        ShowBubble();
                    }

                    action.Invoke();
                }
                else if (Config.UniqScenario == TutorialUniqScenario.Building_2)
                {
                    // The second build scenario limits clicks to BuildBtn and highlights it with
                    // the first hand.
                    BuildUI buildUI = UiManager.GetUI<BuildUI>();
                    buildUI.SetClickFilter(buildUI.BuildBtn);
                    buildUI.TUTORIAL_TEMP_Hand.SetActive(true);
                    buildUI.SetPhysicalClosable(false);

                    Highlight(buildUI.BuildBtn, true, buildUI, false, false, null, buildUI.TUTORIAL_TEMP_Hand);
                }
            }

            // GameCycle_1 spans several UIs. The stars UI allows only its play button, and the
            // select-level UI allows only its Content and highlights the play button animator.
            // Closing the select-level UI completes the step.
            if (evt as ExpeditionsStarsUIInitialized is var expStars && expStars != null && Config.UniqScenario == TutorialUniqScenario.GameCycle_1)
            {
                _model.Tracker.TrackTutorial(BigStep.Id, "stars_ui");
                ExpeditionsStarsUI ui = UiManager.GetUI<ExpeditionsStarsUI>();
                ui.TUTORIAL_TEMP_Hand.SetActive(true);
                ui.SetClickFilter(ui.PlayButton);
            }
            
            if (evt as ExpeditionsStarsUIClosed is var expStarsClosed && expStarsClosed != null && Config.UniqScenario == TutorialUniqScenario.GameCycle_1)
            {
                ExpeditionsStarsUI ui = UiManager.GetUI<ExpeditionsStarsUI>();
                ui.TUTORIAL_TEMP_Hand.SetActive(false);
                ui.ResetClickFilter();
            }
            
            if (evt as SelectLevelUIInitialized is var selectLevelInit && selectLevelInit != null && Config.UniqScenario == TutorialUniqScenario.GameCycle_1)
            {
                _model.Tracker.TrackTutorial(BigStep.Id, "level_ui");
                ExpeditionsSelectLevelUI ui = UiManager.GetUI<ExpeditionsSelectLevelUI>();
                ui.TUTORIAL_TEMP_Hand.SetActive(true);
                ui.SetClickFilter(ui.Content);
                Highlight(ui.PlayButtonAnimator.gameObject, true, ui, false, false, null, ui.TUTORIAL_TEMP_Hand);
            }

            if (evt as SelectLevelUIClosed is var selectLevelClosed && selectLevelClosed != null && Config.UniqScenario == TutorialUniqScenario.GameCycle_1)
            {
                CallComplete();
            }

            // The dynamite given in Dynamite_Give completes the step once its fly animation
            // finishes.
            if (evt as ResourceFlyAnimationFinished is var c && c != null && Config.UniqScenario == TutorialUniqScenario.Dynamite_Give)
            {
                CallComplete();
            }

            // Once the gizmo dynamite exists, clicks move from the dynamite button to the submit
            // buttons and the highlight closes. The camera also moves to the configured spawn
            // position if one is set.
            if (evt as DynamiteCreated is var dynamiteCreated && dynamiteCreated != null && Config.UniqScenario == TutorialUniqScenario.Dynamite && dynamiteCreated.IsGizmo)
            {
                _model.Tracker.TrackTutorial(BigStep.Id, "icon_click");
                
                hud.DynamitesPanel.TUTORIAL_TEMP_Hand.SetActive(true);
                hud.SetClickFilter(hud.DynamitesPanel.SubmitValid, hud.DynamitesPanel.SubmitInvalid);
                ResetHighlight();
                
                if (Config.DynamiteSpawnPosition.ValueSetted)
                {
                    _expeditionSession.SendEvent(
                        new CameraMoveToPosition(Config.DynamiteSpawnPosition));
                }
            }

            // Drag starts, drag completions and relocations all return false during the dynamite
            // scenario.
            if (evt as DragBegin is var dragBegin && dragBegin != null && Config.UniqScenario == TutorialUniqScenario.Dynamite)
            {
                return false;
            }
            
            if ((evt as DragCompleted != null || evt as RelocateObject != null) && Config.UniqScenario == TutorialUniqScenario.Dynamite)
            {
                return false;
            }

            // Destroying the dynamite finishes the dynamite scenario.
            if (evt as DynamiteDestroyed is var dynamiteDestroyed && dynamiteDestroyed != null && Config.UniqScenario == TutorialUniqScenario.Dynamite)
            {
                CallComplete();
            }

            return true;
        }

        /// <summary>
        /// With CompleteAfterBubble and no callback given, the bubble's callback completes the step
        /// and forceHide is false. Otherwise the given callback, which is null from both callers
        /// here, is passed with forceHide true.
        /// </summary>
        private void ShowBubble(Action callback = null)
        {
            Action tempCallback = callback;
            bool forceHide = true;
            if (Config.CompleteAfterBubble)
            {
                if (callback == null)
                {
                    tempCallback = () => CallComplete();
                }
                forceHide = false;
            }
            
            _expeditionSession.DialoguesManager.ShowBubble(Config.BubbleDialogueId, tempCallback, forceHide);
        }

        private void DisableAllHud()
        {
            var hud = UiManager.GetUI<ExpeditionsHUD>();
            // A predicate that rejects every object leaves no HUD element clickable.
            hud.SetClickFilter(_ => false);
        }

        /// <summary>
        /// An NPC brush moves the existing NPC to the position and keeps it under manual control.
        /// Any other brush creates a new map object and announces it with SpawnObjects. Either way
        /// the object takes spawnInfo.Id when one is set, and is registered with TutorialManager so
        /// GetSpawnedObject can find it.
        /// </summary>
        private void Spawn(TutorialStepConfigSpawnInfo spawnInfo)
        {
            EEMapObject spawned;

            if (_expeditionSession.NpcManager.IsNPC(spawnInfo.Brush))
            {
                _expeditionSession.NpcManager.ChangeNPCPosition(spawnInfo.Brush, spawnInfo.Position);
                spawned = _expeditionSession.NpcManager.GetNPCMapObject(spawnInfo.Brush);
                _expeditionSession.NpcManager.SetMovementControl(spawnInfo.Brush, NPCManager.MovementControlType.Manual);
            }
            else
            {
                spawned = _expeditionSession.MapView.Map.Spawn(spawnInfo.Brush, spawnInfo.Position);
                spawned.SetBrushAsset(spawnInfo.Brush);
                _expeditionSession.SendEvent(new SpawnObjects(spawned, false));
            }

            if (!string.IsNullOrEmpty(spawnInfo.Id))
            {
                spawned.Id = spawnInfo.Id;
            }
            _expeditionSession.TutorialManager.AddSpawnedObject(spawned);
        }
        
        private void BlockCamera()
        {
            // Blocks only drag input, while UnblockCamera clears every blocked camera input, not
            // just this one.
            _expeditionSession.MapView.CameraBehaviour.BlockInput<DragInput>();
        }

        private void UnblockCamera()
        {
            _expeditionSession.MapView.CameraBehaviour.UnblockAllInputs();
        }

        /// <summary>
        /// Highlights UI objects: the optional targetGO plus the extra objects. The target's
        /// RectTransform is passed as the focus, which is null when targetGO is null or not a UI
        /// element. The click filter is applied only when one is given.
        /// </summary>
        private void Highlight(GameObject targetGO, bool IsRectangle, ScreenUIBase targetScreen, bool changeParent, bool useCanvasScale, GameObject clickFilter,  params GameObject[] additionalObjsToHighlight)
        {
            List<GameObject> objsToHighlight = new List<GameObject>();
            if (targetGO != null)
            {
                objsToHighlight.Add(targetGO);
            }

            objsToHighlight.AddRange(additionalObjsToHighlight);
            
            _model.UIHelper.GetGenericHighlightUI((ui) =>
            {
                RectTransform rectOfTargeted = null;
                if (targetGO != null)
                {
                    rectOfTargeted = targetGO.transform as RectTransform;
                }
                ui.Initialize(_model, rectOfTargeted, objsToHighlight, IsRectangle, targetScreen, changeParent, useCanvasScale);
                ui.InstantShow();
                if (clickFilter != null)
                {
                    ui.SetClickFilter(clickFilter);
                }
            });
        }
        
        /// <summary>
        /// Highlights a map object, doing nothing if the highlight UI already shows that same
        /// object.
        /// </summary>
        private void Highlight(EEMapObject mapObject)
        {
            _model.UIHelper.GetGenericHighlightUI((ui) =>
            {
                if (ui.HighlightedObject == mapObject)
                {
                    return;
                }
                
                ui.Initialize(_expeditionSession.ExpeditionModel, mapObject);
                ui.InstantShow();
            });
        }

        /// <summary>
        /// Clears HighlightedObject and closes the highlight UI if one exists, resetting its click
        /// filter first.
        /// </summary>
        public void ResetHighlight()
        {
            HighlightedObject = null;
            GenericHighlightUI ui = UiManager.GetUI<GenericHighlightUI>();
            if (ui != null)
            {
                ui.ResetClickFilter();
                ui.InstantClose();   
            }
        }
    }
}
