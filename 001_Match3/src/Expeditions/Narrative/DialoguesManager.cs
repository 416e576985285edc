/*
 * Shows authored dialogues and speech bubbles from the expedition's DialogueConfig. A dialogue can
 * be started when a trigger cell turns visible, when a quest starts or ends, or by a direct call.
 * An empty or unknown ID runs the callback at once. Otherwise the camera focuses first, then the
 * UI prefab for the expedition template is created and the dialogue's NPC rotations are applied.
 * Full dialogues hide the HUD while open and restore it on close. The static bubble path has no
 * manager instance, so it waits the camera delay instead of focusing.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Expeditions.Managers;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using LoadableContent.Expeditions.UI;
using Utils;

namespace Expeditions.Narrative
{
    public class DialoguesManager : ExpeditionManagerBase
    {
        private LoadableContent.Expeditions.ExpeditionModel model;
        private ExpeditionSession expeditionSession;
        private GameSession gameSession;

        public DialoguesManager(ExpeditionSession expeditionSession)
        {
            this.expeditionSession = expeditionSession;
            this.model = expeditionSession.ExpeditionModel;
            gameSession = model.GameSession;
        }

        public void Init()
        {
        }

        /// <summary>
        /// Only visible states count. Each trigger on this position shows its dialogue with no
        /// callback.
        /// </summary>
        public void OnCellStateChanged(GridPosition position, VisibilityState newState)
        {
            if (!newState.IsVisible())
                return;

            foreach (var trigger in model.ExpeditionConfig.DialogueConfig.Triggers)
            {
                if (trigger.Cell == position)
                    ShowDialogue(trigger.DialogueID, null);
            }
        }
        
        /// <summary>
        /// Quest dialogue IDs come from the quest config; an empty ID just runs callback through
        /// ShowDialogue.
        /// </summary>
        public void OnQuestStarted(Quests.QuestState quest, System.Action callback)
        {
            ShowDialogue(quest.config.Dialogue_OnStart, callback);
        }
        
        public void OnQuestEnded(Quests.QuestState quest, System.Action callback)
        {
            ShowDialogue(quest.config.Dialogue_OnFinish, callback);
        }
        
        /// <summary>
        /// disableShadow is passed through to the UI's Initialize. The dialogue opens only after
        /// the camera focus completes.
        /// </summary>
        public void ShowDialogue(string id, System.Action callback, bool disableShadow = false)
        {
            if (string.IsNullOrEmpty(id))
            {
                callback.CallSafe();
                return;
            }
            
            var dialogue = model.ExpeditionConfig.DialogueConfig.Dialogues.FirstOrDefault(a => a.ID == id);
            if (dialogue == null)
            {
                callback.CallSafe();
                return;
            }
            
            expeditionSession.CameraManager.FocusOn(dialogue.Camera, () =>
            {
                ShowDialogueAfterDelay(dialogue, callback, disableShadow);
            });
        }

        void ShowDialogueAfterDelay(Dialogue dialogue, System.Action callback, bool disableShadow)
        {
            // Wraps the caller's callback so the HUD becomes visible again before it runs. The UI
            // receives this wrapper as its completion callback.
            System.Action newCallback = () =>
            {
                var hud = UiManager.GetUI<ExpeditionsHUD>(false);
                if (hud != null)
                    hud.SetVisibility(true);
                callback.CallSafe();
            };

            // Phrases are copied into a new list of IDialogueTemplate for the container.
            var container = new DialogueContainer(dialogue.ID, 0, 0, 0, new List<IDialogueTemplate>(dialogue.Phrases));
            UiManager.CreateUI<UI.DialoguesUI.ExpeditionsDialoguesUI>(
                gameSession,
                UIPath.FromPath<UI.DialoguesUI.ExpeditionsDialoguesUI>(
                    "Assets/Events/Expedition/" + model.TemplateID + "/Prefabs/UI/PREF_UI_ExpeditionsDialoguesUI.prefab"),
                (ui) =>
                {
                    // The HUD is hidden once the UI instance exists, before it is initialized and
                    // shown.
                    var hud = UiManager.GetUI<ExpeditionsHUD>(false);
                    if (hud != null) 
                        hud.SetVisibility(false);
                    
                    ui.Initialize(model, container, newCallback, disableShadow);
                    ui.ShowWindow();
                });

            // Rotations are issued right after CreateUI is called, not from its creation callback.
            // Only entries with ChangeAngle set are applied, in Manual control mode.
            dialogue.Rotation.Do(rotationInfo =>
            {
                if (rotationInfo.Rotation.ChangeAngle)
                {
                    expeditionSession.NpcManager.ChangeNPCRotation(rotationInfo.Brush, rotationInfo.Rotation.Angle, NPCManager.MovementControlType.Manual);
                }
            });
        }
        
        /// <summary>
        /// Same checks and camera focus as ShowDialogue, but the bubble prefab leaves the HUD alone
        /// and gets the callback unwrapped.
        /// </summary>
        public void ShowBubble(string id, System.Action callback, bool disableShadow = false)
        {
            if (string.IsNullOrEmpty(id))
            {
                callback.CallSafe();
                return;
            }
            
            Dialogue dialogue = model.ExpeditionConfig.DialogueConfig.Dialogues.FirstOrDefault(a => a.ID == id);
            if (dialogue == null)
            {
                callback.CallSafe();
                return;
            }
            
            expeditionSession.CameraManager.FocusOn(dialogue.Camera, () =>
            {
                ShowBubbleAfterDelay(id, callback, disableShadow);
                
            });
        }

        private void ShowBubbleAfterDelay(string id, System.Action callback, bool disableShadow = false)
        {
            ShowBubbleAfterDelay(gameSession, model, id, callback, disableShadow);
        }
        
        /// <summary>
        /// Static entry for callers without a manager. It does not focus the camera; it only waits
        /// the dialogue's DelayBeforeFocus.
        /// </summary>
        public static void ShowBubble(GameSession gameSession, LoadableContent.Expeditions.ExpeditionModel model, string id, System.Action callback, bool disableShadow = false)
        {
            if (string.IsNullOrEmpty(id))
            {
                callback.CallSafe();
                return;
            }
            
            Dialogue dialogue = model.ExpeditionConfig.DialogueConfig.Dialogues.FirstOrDefault(a => a.ID == id);
            if (dialogue == null)
            {
                callback.CallSafe();
                return;
            }

            CommonUtils.RunDeffered(dialogue.Camera.DelayBeforeFocus, () =>
            {
                ShowBubbleAfterDelay(gameSession, model, id, callback, disableShadow);
            });
        }

        /// <summary>
        /// Checks the ID again because both overloads reach here. The NPC manager comes through the
        /// model, since no instance field is available.
        /// </summary>
        private static void ShowBubbleAfterDelay(GameSession gameSession, LoadableContent.Expeditions.ExpeditionModel model, string id, System.Action callback, bool disableShadow = false)
        {
            if (string.IsNullOrEmpty(id))
            {
                callback.CallSafe();
                return;
            }
            
            Dialogue dialogue = model.ExpeditionConfig.DialogueConfig.Dialogues.FirstOrDefault(a => a.ID == id);
            if (dialogue == null)
            {
                callback.CallSafe();
                return;
            }

            var container = new DialogueContainer(dialogue.ID, 0, 0, 0, new List<IDialogueTemplate>(dialogue.Phrases));
            UiManager.CreateUI<UI.DialoguesUI.ExpeditionsDialoguesUI>(
                gameSession,
                UIPath.FromPath<UI.DialoguesUI.ExpeditionsDialoguesUI>("Assets/Events/Expedition/" + model.TemplateID + "/Prefabs/UI/PREF_UI_ExpeditionsBubbleUI.prefab"),
                (ui) =>
                {
                    ui.Initialize(model, container, callback, disableShadow);
                    ui.ShowWindow();
                });
            
            dialogue.Rotation.Do(rotationInfo =>
            {
                if (rotationInfo.Rotation.ChangeAngle)
                {
                    model.ExpeditionSession.NpcManager.ChangeNPCRotation(rotationInfo.Brush, rotationInfo.Rotation.Angle, NPCManager.MovementControlType.Manual);
                }
            });
        }

        /// <summary>
        /// Bubbles and full dialogues are both ExpeditionsDialoguesUI instances, so this closes
        /// every one of them instantly.
        /// </summary>
        public static void HideAll()
        {
            var bubbles = UiManager.GetAllUI(typeof(UI.DialoguesUI.ExpeditionsDialoguesUI), true);
            bubbles.Do(a =>
            {
                (a as UI.DialoguesUI.ExpeditionsDialoguesUI)?.InstantClose();
            });
        }

        /// <summary>
        /// No event is handled here; every event returns true.
        /// </summary>
        public override bool OnEvent(ExpeditionEvent evt)
        {
            return true;
        }

        public override void Dispose()
        {
            gameSession = null;
            model = null;
            expeditionSession = null;
        }
    }
}
