/*
 * Expedition popup that stores an optional callback at Initialize and passes it to the base Close.
 * Any close, including the OK button, hands that callback over, and null when none was given.
 */
using System;
using UI.Core.Popup;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionsFreeBoostersUI : ExpeditionsPopup
    {
        private Action _callback = null;

        public void Initialize(ExpeditionModel model, Action callback = null)
        {
            base.Initialize(model);
            _callback = callback;
        }

        public override void Close()
        {
            base.Close(_callback);
        }

        [UICallback]
        public void OnClickOk()
        {
            Close();
        }
    }
}
