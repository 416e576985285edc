/*
 * Debug panel for the story content model that edits how many story levels count as complete,
 * either by clearing the count or by setting it from a typed level number. It saves player
 * progress and then raises a "ContentEvent.START" ContentEvent carrying the model, so listeners
 * can redraw. Enter or keypad Enter confirms the level field while it is selected.
 */
using System;
using Events.UIEvents;
using LoadableContent.Story;
using Utils;
using Weldavo.Core.Extensions;
using Button = UnityEngine.UI.Button;
using Input = UnityEngine.Input;
using Slider = UnityEngine.UI.Slider;
using InputField = UnityEngine.UI.InputField;
using Object = UnityEngine.Object;
using StoryContentEvent = Events.UIEvents.ContentEvent;
using UnityEngine;
using Events;
using UnityEngine.EventSystems;

namespace UI.Common.DebugMenu
{
    public class StoriesDebugPanel : DebugMenuPanel
    {
        public InputField SelectedLevelInput;
        
        private void UpdateWidget()
        {   
            var model = GetActive();
            UIEventManager.OnEvent(new StoryContentEvent("ContentEvent.START", model));
        }
        
        private StoryModel GetActive()
        {
            return GameSession.ContentManager.GetModel<StoryModel>();
        }

        [UIAction]
        public void ClearPoints()
        {
            var model = GetActive();
            if (model != null)
            {
                // The widget event below is raised even when no model is loaded, in which case it
                // carries null.
                model.StoryData.levelsComplete = 0;
                GameSession.PlayerProgress.SavePlayerProgress();
            }

            UpdateWidget();
        }

        [UIAction]
        public void Reset()
        {
            // Resets every story state in the list, saves, invokes the onStateChanged callback,
            // then reloads the town scene.
            GameSession.PlayerProgress.StoriesState.GetList().Do(a=>a.DBG_Reset());
            GameSession.PlayerProgress.SavePlayerProgress();
            
            PlayerProgress.onStateChanged.CallSafe();
            
            ReloadTownScene();
        }

        [UIAction]
        public void SetSelectedLevelAsCurrent()
        {
            // The field holds a 1-based level number, so typing 5 stores 4 levels complete.
            // int.Parse throws on text that is not a whole number.
            SetCurrentLevel(int.Parse(SelectedLevelInput.text.ToString())-1);
        }
        
        private void SetCurrentLevel(int index)
        {
            // A negative index, such as from typing 0, is raised to 0.
            index = Mathf.Clamp(index, 0, Int32.MaxValue); 
            GetActive().StoryData.levelsComplete = index;
            GameSession.PlayerProgress.SavePlayerProgress();
            UpdateWidget();
        }

        protected virtual void Update()
        {
            // Checked every frame; the typed level is applied only on an Enter press while the
            // level field has focus.
            if (!Input.GetKeyDown(KeyCode.Return) && !Input.GetKeyDown(KeyCode.KeypadEnter)) return;
            
            if (EventSystem.current.currentSelectedGameObject == SelectedLevelInput.gameObject)
            {
                SetSelectedLevelAsCurrent();
            }
        }
    }
}
