/*
 * UI event that carries a module injection in a public field for whoever handles the event.
 */
using System;
using Sirenix.OdinInspector;
using UI.Components.Module;
using Object = UnityEngine.Object;

namespace UI.Components.Module
{
    public class RejectOverlayUI:Events.UIEvents.UIEventBase
    {
        public ModuleInjection Injection;

        public RejectOverlayUI(ModuleInjection injection) : base()
        {
            Injection = injection;
        }
    }
}
