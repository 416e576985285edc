using Events.UIEvents;
using UnityEngine;

namespace UI.Components.Module
{
    /// <summary>
    /// The always-present layer over every screen holding overlay modules (a character over the windows):
    /// made once at start (InitialState); a RejectOverlayUI event takes its module out.
    /// </summary>
    public class OverlayModuleInjectionUI : UiBase
    {
        [SerializeField] private UIModuleInjector _moduleInjector;

        public UIModuleInjector ModuleInjector => _moduleInjector;

        public OverlayModuleInjectionUI Initialize()
        {
            IsAlwaysVibisleFlag = true;
            Show();
            return this;
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            if (e is RejectOverlayUI reject && _moduleInjector != null)
                _moduleInjector.Reject(reject.Injection, null);
        }
    }
}
