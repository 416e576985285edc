/*
 * Warning popup that mounts one UI module per warning model and takes its title, description and
 * button localization keys from the warning mode. OK closes the popup, then runs the success
 * events. Cancel runs the base cancel handling, then the failure events.
 */
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Events.UIEvents;
using UI.Components.Module;
using UI.Core.Popup;
using UI.Warning;
using UnityEngine.UI;

namespace LoadableContent.Expeditions.UI.Tournament
{
    public class ExpeditionsTournamentWarningUI : ExpeditionsPopup
    {
        public const string BONUS = "bonus";
        public const string COLOR = "color";
        public const string POUCH = "pouch";
        public const string CONFECTUM = "confectum";
        private const string MULTIPLE = "multiple";

        public LocalizedTextModule Title;
        public LocalizedTextModule Description;
        public LocalizedTextModule Button;

        public Image Background;

        public UIModuleInjector ModuleInjector;
        private UIEventsContainer _onSuccess;
        private UIEventsContainer _onFailure;

        public void Initialize(ExpeditionModel expeditionModel, List<WarningUIModel> models, UIEventsContainer onSuccess = null, UIEventsContainer onFailure = null)
        {
            base.Initialize(expeditionModel);
            foreach (var model in models)
            {
                this.ModuleInjector.Inject(this.GameSession, model.Module, null);
            }
            // An empty list throws here at models[0]. One model with Mode "bonus" gives the title
            // key popup.warning.bonus.title, and two or more models use the multiple keys.
            var mode = models.Count > 1 ? MULTIPLE : models[0].Mode;
            this.Title.UpdateKey($"popup.warning.{mode}.title");
            this.Description.UpdateKey($"popup.warning.{mode}.description");
            this.Button.UpdateKey($"popup.warning.{mode}.button");
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        [global::UI.UIAction]
        public void OnOkClick()
        {
            // Close runs before the success events, so anything they open comes after this popup
            // has started closing.
            Close();
            _onSuccess?.Execute();
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            _onFailure?.Execute();
        }
    }
}
