/*
 * Popup that lists the resources a building needs and lets the player build once every requirement
 * is met. Initialize stores the requirements and callbacks, fills one BuildListViewElement per
 * requirement, marks unmet rows through Highlight, and arranges for BuildingUIInitialized to be
 * sent when the tween-in finishes. A build tap with any unmet row only punches the highlighted
 * rows; otherwise the popup closes and the build callback runs. Both Close overrides send
 * BuildingUIClosed to the session after the base close.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Utils;
using Cysharp.Threading.Tasks;
using Expeditions.Map.Events;
using Expeditions.Managers;
using LoadableContent.Expeditions.Resources;
using Newtonsoft.Json;
using TMPro;
using UI;
using UI.Bank.BundleBankUI;
using UI.Common;
using UI.Core.Popup;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace LoadableContent.Expeditions.UI.Building
{
    public class BuildUI : ExpeditionsPopup
    {
        public TextMeshProUGUI StateText;

        public LocalizedTextModule HeaderText;
        public SimpleListView ListView;


        private Action _onBuild;

        private List<ResourceValueRequirement> _requirements;
        public Material HighlightedMaterial;

        public GameObject RefillButton;
        private Action _refill;
        ExpeditionSession _expeditionSession;

        public GameObject BuildBtn;
        public GameObject TUTORIAL_TEMP_Hand;
        public GameObject TUTORIAL_TEMP_Hand_2;

        public void Initialize(ExpeditionSession expeditionSession,
            string buildingKey,
            List<ResourceValueRequirement> requirements,
            int currentState,
            int maxState,
            Action<ExpeditionResource> onInfoClick,
            Action onBuild,
            Action refill)
        {
            base.Initialize(expeditionSession.ExpeditionModel);

            _expeditionSession = expeditionSession;

            // The refill button is shown only in non-release builds with cheats enabled.
            RefillButton.gameObject.SetActive(Constants.RELEASE == false &&
                                              GameSession.isCheatsEnabled == true);

            _refill = refill;

            _requirements = requirements;

            _onBuild = onBuild;


            HeaderText.UpdateKey(buildingKey);
            ListView.Set<ResourceValueRequirement, BuildListViewElement>(requirements, (model, i, view) =>
            {
                // The row icon is looked up in the atlas by the resource id's string form.
                view.SetImageFromAtlas(model.Current.Id.ToString());
                view.Set(model.Current.Value, model.Full.Value);

                // Tapping a row closes the popup and then reports that row's resource id through
                // onInfoClick.
                view.Callback = () =>
                {
                    PlayButtonSound();

                    Close(() =>
                    {
                        onInfoClick?.Invoke(model.Current.Id);
                        _expeditionSession.SendEvent(new BuildingUIClosed());
                    });
                };
                // A row counts as complete when current reaches or exceeds full, for example 4/4
                // or 5/4.
                view.SetCompletedState(model.Current.Value >= model.Full.Value);
            });

            // For example, currentState 2 and maxState 5 display "2/5".
            StateText.text = $"{currentState}/{maxState}";

            Highlight();

            OnTweenIn = OnTweenedIn;
        }

        void OnTweenedIn()
        {
            _expeditionSession.SendEvent(new BuildingUIInitialized());
        }

        [UIAction]
        public void OnBuildClick()
        {
            // TrueForAll is true for an empty list, so a building with no requirements builds at
            // once.
            var filled = _requirements.TrueForAll(r => r.Current.Value >= r.Full.Value);
            if (!filled)
            {
                AnimateHighlighted();
                return;
            }

            Close(() => { _onBuild?.Invoke(); });
        }

        private void Highlight()
        {
            // Assumes ListView.Instances holds the rows in the same order as _requirements, with
            // at least as many entries. Unmet rows, such as 2/4, get HighlightedMaterial.
            for (var i = 0; i < _requirements.Count; i++)
            {
                var view = ListView.Instances[i].GetComponent<BuildListViewElement>();
                var model = _requirements[i];
                var state = model.Current.Value >= model.Full.Value;
                view.Highlight(!state, HighlightedMaterial);
            }
        }

        private void AnimateHighlighted()
        {
            // Animate does nothing on rows that Highlight left unhighlighted, so only unmet rows
            // punch.
            for (var i = 0; i < _requirements.Count; i++)
            {
                var view = ListView.Instances[i].GetComponent<BuildListViewElement>();
                view.Animate();
            }
        }

        [UIAction]
        public void OnRefillClick()
        {
            _refill?.Invoke();
            Close();
        }

        public override void Close()
        {
            base.Close();
            _expeditionSession.SendEvent(new BuildingUIClosed());
        }

        public override void Close(Action preCompleteAction)
        {
            base.Close(preCompleteAction);
            _expeditionSession.SendEvent(new BuildingUIClosed());
        }
    }
}
