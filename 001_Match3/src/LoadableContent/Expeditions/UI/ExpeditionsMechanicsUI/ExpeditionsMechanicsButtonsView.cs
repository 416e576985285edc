/*
 * Fills mechanic buttons from TechnicData entries and routes each click to the callback with that
 * entry.
 */
using Weldavo.Core;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;
using System.Collections.Generic;
using UI.Match3HelpUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using TechnicData = UI.Match3HelpUI.MechanicsLibrary.TechnicData;

namespace LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI
{
    public class ExpeditionsMechanicsButtonsView : ListView<ExpeditionsMechanicButtonView>
    {
        public void Set(List<TechnicData> data, Action<TechnicData> callback)
        {
            Set(data, (technicData, i, view) =>
            {
                // If a view is reused, clearing its listeners first keeps one click from also
                // reporting earlier entries.
                view.Button.Button.onClick.RemoveAllListeners();
                view.Button.Button.onClick.AddListener(() =>
                {
                    callback(technicData);
                });

                view.Icon.sprite = technicData.Icon;
            });
        }
    }
}
