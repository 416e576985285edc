/*
 * Shows a warning popup built from one or more WarningUIModel entries. Every model's module is
 * injected. The character shown is the highest Character index among the models. Text keys come
 * from the single model's mode, or from "multiple" when there is more than one model. OK closes
 * the popup and then runs the success events. Cancel runs the base cancel and then the failure
 * events.
 */
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.ComponentProxy.Common.Text;
using Events.UIEvents;
using UI.CommonElements;
using UI.Components.Module;
using UI.WorldScreen;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Warning
{
    public class WarningUI : WindowUIBase
    {
        public const string BONUS = "bonus";
        public const string COLOR = "color";
        public const string POUCH = "pouch";
        public const string CONFECTUM = "confectum";
        private const string MULTIPLE = "multiple";

        /// <summary>
        /// Character indices into Characters, matched against WarningUIModel.Character.
        /// </summary>
        public const int CLEVER = 0;
        public const int MAYOR = 1;

        public List<SpriteHolder> Characters;

        public LocalizedTextModule Title;
        public LocalizedTextModule Description;
        public LocalizedTextModule Button;

        public Image Background;

        public UIModuleInjector ModuleInjector;

        private UIEventsContainer _onSuccess;
        private UIEventsContainer _onFailure;

        public WindowUIBase Initialize(List<WarningUIModel> models, UIEventsContainer onSuccess = default, UIEventsContainer onFailure = default)
        {
            // Stays 0 for an empty list, and models[0] below is still read in that case, so
            // callers must pass at least one model.
            int index = 0;
            
            foreach (var model in models)
            {
                // The highest index wins. Models with characters 0 and 1 show character 1.
                index = Mathf.Max(index, model.Character);
                ModuleInjector.Inject(GameSession, model.Module, null);
            }

            for (int i = 0; i < Characters.Count; i++)
            {
                Characters[i].gameObject.SetActive(i == index);
            }

            // index must be within Characters, because it picks both the active holder and the
            // background sprite.
            Background.sprite = Characters[index].Sprite;

            // A single "bonus" model gives keys such as "popup.warning.bonus.title". Two or more
            // models give "popup.warning.multiple.title".
            string mode = models.Count > 1 ? MULTIPLE : models[0].Mode;

            Title.UpdateKey("popup.warning." + mode + ".title");
            Description.UpdateKey("popup.warning." + mode + ".description");
            Button.UpdateKey("popup.warning." + mode + ".button");

            // Both default to null, and the ?. calls in the click handlers then skip them.
            _onSuccess = onSuccess;
            _onFailure = onFailure;
            return this;
        }

        [UIAction]
        public void OnOkClick()
        {
            // Closes first, so any window opened by the success events appears after this one has
            // gone.
            Close();
            _onSuccess?.Execute();
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            _onFailure?.Execute();
        }
    }

    /// <summary>
    /// Immutable bundle holding one warning's module, its character index and the mode used in text
    /// keys.
    /// </summary>
    public class WarningUIModel
    {
        public readonly ModuleInjection Module;
        public readonly int Character;
        public readonly string Mode;

        public WarningUIModel(ModuleInjection module, int character, string mode)
        {
            Module = module;
            Character = character;
            Mode = mode;
        }
    }
}
