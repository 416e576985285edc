/*
 * Proxy for a LevelButtonComponent that holds the button text, applies it when the component
 * instance is created and whenever it changes, and maps a level index to a button state.
 */
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.Executing;
using Weldavo.Core.Extensions;
using TMPro;
using UnityEngine;

namespace UI.Common.Buttons.LevelButton
{
    public class LevelButtonComponentProxy : ButtonComponentProxyBase<LevelButtonComponent>
    {
        private string _text;
        
        protected override void OnInitInstance()
        {
            base.OnInitInstance();
            // Reapplies text that was set before the instance existed.
            UpdateCurrentText();
        }

        private void UpdateCurrentText()
        {
            Component.SetText(_text);
        }
        
        public void SetText(string text)
        {
            _text = text;
            
            UpdateCurrentText();
        }
        
        /// <summary>
        /// Compares current with targetIndex: equal gives Active, current below target gives
        /// Passed, and above gives Unavailable. For example, current 2 with target 5 gives Passed,
        /// and current 7 with target 5 gives Unavailable.
        /// </summary>
        public LevelButtonState IndexToState(int targetIndex, int current)
        {
            if (current == targetIndex)
            {
                return LevelButtonState.Active;
            }

            if (current < targetIndex)
            {
                return LevelButtonState.Passed;
            }

            return LevelButtonState.Unavailable;
        }
    }
}
