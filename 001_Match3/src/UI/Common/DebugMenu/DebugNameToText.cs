/*
 * Shows the GameObject's own name in a Text. The Text is found among the children if unassigned,
 * and the name is refreshed on Awake and whenever the editor validates.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    public class DebugNameToText : MonoBehaviour
    {
        public Text Text;

        [Button]
        private void OnValidate()
        {
            if (Text == null) Text = GetComponentInChildren<Text>();
            UpdateText();
        }

        private void Awake()
        {
            UpdateText();
        }

        private void UpdateText()
        {
            if (Text != null)
            {
                Text.text = name;
            }
        }
    }
}
