/*
 * Holds the toggle button and the icon that ExpeditionsMechanicsButtonsView fills for each
 * mechanic entry.
 */
using TMPro;
using UI.Common.Buttons;
using UI.Match3HelpUI;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;


namespace LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI
{
    public class ExpeditionsMechanicButtonView : MonoBehaviour
    {
        public ToggleButton Button;
        public Image Icon;
    }
}
