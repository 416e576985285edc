/*
 * Expedition popup that shows a single localized text, given as a key to Initialize after the
 * model is set.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using LoadableContent.Expeditions;
using UI.Core.Popup;

namespace UI.ExpeditionPopups
{
    public class ExpeditionsAppReportUI : ExpeditionsPopup
    {
        public LocalizedTextModule Text;
    
        public void Initialize(ExpeditionModel model, string textKey)
        {
            Initialize(model);
            Text.UpdateKey(textKey);
        }
    }
}
