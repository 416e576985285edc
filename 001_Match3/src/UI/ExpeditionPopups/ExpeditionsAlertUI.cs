/*
 * Expedition popup that shows a localized message and calls a completion action once it has
 * closed.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using LoadableContent.Expeditions;
using UI.Core.Popup;

namespace UI.ExpeditionPopups
{
    public class ExpeditionsAlertUI : ExpeditionsPopup
    {
        public LocalizedTextModule Localizer;

        private Action _complete;
    
        public void Initialize(ExpeditionModel model, string localizationKey, Action complete)
        {
            Initialize(model);
            _complete = complete;
            Localizer.UpdateKey(localizationKey);
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            _complete?.Invoke();
            // Cleared after the call, so a later close does not run the action a second time.
            _complete = null;
        }
    }
}
