/*
 * Debug panel that builds one button per world from a hidden template. Each button is labelled
 * with its world number and 1-based level range and raises a DBG_SetWorldEvent for that world. The
 * panel also keeps a current world index, seeded from the player's current level. Holding W while
 * pressing minus or plus moves that index down or up within the world range.
 */
using System;
using Weldavo.Core.Extensions;
using Weldavo.Core.Singleton;
using Events.UIEvents;
using Events.UIEvents.Town;
using Town.Management;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UI.Common.DebugMenu
{
    class WorldsDebugPanel : DebugMenuPanel
    {
        public GameObject ButtonPrefab;
        private int _currentWorldIndex;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The template stays hidden, while Awake makes each clone active itself.
            ButtonPrefab.SetActive(false);
        }

        private void Awake()
        {
            _currentWorldIndex = WorldsMapping.Instance.GetWorldNumberFromLevelIndex(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
            
            foreach (var world in WorldsMapping.I.Worlds)
            {
                GameObject obj = Object.Instantiate(ButtonPrefab, ButtonPrefab.transform.parent);
                obj.gameObject.SetActive(true);
        
                Button button = obj.GetComponentInChildren<Button>();
                Text label = obj.GetComponentInChildren<Text>();
                
                // Level indexes are 0-based, so one is added for display: a world spanning indexes
                // 0 to 19 is labelled "[1:20]", and world.Index is likewise shown plus one.
                var firstLevel = WorldsMapping.Instance.GetFirstLevelIndexOfWorld(world.Index) + 1;
                var lastLevel = WorldsMapping.Instance.GetLastLevelIndexOfWorld(world.Index) + 1;
                
                label.text = $"World {world.Index+1} [{firstLevel}:{lastLevel}]";
                // A fresh click event drops any listeners copied from the template before this
                // world's handler is added.
                button.onClick = new Button.ButtonClickedEvent();
                // Each lambda captures its own world, since foreach gives a new variable per
                // iteration.
                button.onClick.AddListener(() => SetWorld(world.Index));
            }
        }

        private void AppendToWorldIndex(int offset)
        {
            _currentWorldIndex += offset;
            // Clamped between 0 and the index of the last world, so stepping past either end stays
            // on the edge world; at 0, minus keeps 0.
            _currentWorldIndex = Mathf.Clamp(_currentWorldIndex, 0, WorldsMapping.Instance.Worlds.Last().Index);
        }
        
        [UIAction]
        public void SetWorld(int index)
        {
            UIEventManager.OnEvent(new DBG_SetWorldEvent(index));
        }

        [UIAction]
        public void AnimateOpen()
        {
            UIEventManager.OnEvent(new AnimateCurrentOpenBuildingEvent());
            HideWindow();
        }
        
        public override void OnPanelUpdate()
        {
            base.OnPanelUpdate();

            // Each minus or plus press while W is held moves one world and raises the event for
            // the new index.
            if (Input.GetKey(KeyCode.W))
            {
                if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
                {
                    AppendToWorldIndex(-1);
                    SetWorld(_currentWorldIndex);
                }
                
                if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
                {
                    AppendToWorldIndex(+1);
                    SetWorld(_currentWorldIndex);
                }
            }
            
        }
    }
}
