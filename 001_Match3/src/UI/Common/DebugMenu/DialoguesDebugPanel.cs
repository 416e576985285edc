/*
 * Debug panel for picking a level number in a text field and stepping it with Add and Remove. It
 * then opens the first dialogue the game data returns for that level and hides the menu.
 */
using Weldavo.Core.Extensions;
using Events.UIEvents;
using Events.UIEvents.Town;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    class DialoguesDebugPanel : DebugMenuPanel
    {
        public InputField SelectedLevelInput;

        private void Awake()
        {
            SelectedLevelInput.text = "0";
        }

        private int GetLevel()
        {
            // Throws on non-numeric text. The value is not clamped, so Remove can go below zero.
            return int.Parse(SelectedLevelInput.text);
        }

        [UIAction]
        public void Add()
        {
            SelectedLevelInput.text = (GetLevel() + 1).ToString();
        }

        [UIAction]
        public void Remove()
        {
            SelectedLevelInput.text = (GetLevel() - 1).ToString();
        }

        [UIAction]
        public void ShowDialoguesUI()
        {
            UIEventManager.OnEvent(new OpenDialogueEvent(GameSession.GameData.GetDialogues(GetLevel()).First()));
            HideWindow();
        }
    }
}
