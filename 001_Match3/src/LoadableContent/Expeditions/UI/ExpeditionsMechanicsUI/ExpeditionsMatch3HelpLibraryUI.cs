/*
 * Shows a help library of technic entries as a list of buttons. After the base setup, it spawns
 * one button view per valid entry and waits for the list to be ready. It then wires each button's
 * click to show that entry, and selects the first entry. Each shown entry also updates which
 * button looks selected.
 */
using Weldavo.Core.Extensions;
using UnityEngine;
using UnityEngine.AddressableAssets.Components;
using TechnicData = UI.Match3HelpUI.MechanicsLibrary.TechnicData;
using UnityEngine.Events;

namespace LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI
{
    public class ExpeditionsMatch3HelpLibraryUI : ExpeditionsMatch3HelpUIBase
    {
        public ListView ListView;

        [Sirenix.OdinInspector.Button]
        public void Initialize(ExpeditionModel expeditionModel)
        {
            base.Initialize(expeditionModel);
            ListView.Spawn<TechnicData, ExpeditionsMatch3HelpUIButtonView>(Data.GetValidList()).Ready += (list) =>
            {
                foreach (var item in list)
                {
                    var view = item.GetComponent<ExpeditionsMatch3HelpUIButtonView>();
                    view.Button.Button.onClick.AddListener(() =>
                    {
                        SetData(view.Data);
                    });
                }

                // Runs only after every view exists, so SetActive, reached through SetData, finds
                // all buttons in ListView.Instances.
                SetFirst();
            };
        }

        protected override void SetData(TechnicData data)
        {
            base.SetData(data);
            SetActive(data);
        }

        private void SetActive(TechnicData data)
        {
            foreach (var button in ListView.Instances)
            {
                // A button is marked selected when its Icon image shows the same sprite as the
                // shown entry; every other button is set unselected.
                button.Button.SetState(button.Icon.sprite == data.Icon);
            }
        }

        [Sirenix.OdinInspector.Button]
        private void SetFirst()
        {
            if (Data.List.Any())
            {
                SetData(Data.GetValidList()[0]);
            }
        }
    }
}
