/*
 * List item for one mechanic in a help list. Initialize treats the model as a TechnicData, shows
 * its icon and keeps the entry in Data for whoever handles the button.
 */
using UnityEngine.AddressableAssets.Components;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;
using UI;
using UI.Common.Buttons;
using UI.Match3HelpUI;
using UnityEngine;
using UnityEngine.UI;
using TechnicData = UI.Match3HelpUI.MechanicsLibrary.TechnicData;

namespace LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI
{
    public class ExpeditionsMatch3HelpUIButtonView : MonoBehaviour, IListViewComponent
    {
        public ToggleButton Button;
        public Image Icon;
        public TechnicData Data;
        public object AssetKey{ get; set; }

        public void Initialize(object model)
        {
            var info = model as TechnicData;
            Icon.sprite = info.Icon;
            Data = info;
        }

    }
}
