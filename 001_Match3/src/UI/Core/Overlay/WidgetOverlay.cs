/*
 * Expedition overlay module that moves itself to the injected anchored position and initializes
 * its value widget with the expedition's Stars resource value.
 */
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI;
using UI.Components.Module;
using UnityEngine;

namespace UI.Core.Overlay
{
    public class WidgetOverlay : UIModule
    {
        public ExpeditionValueWidget Widget;
        
        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, injection);
            // Any other injection type makes this cast throw InvalidCastException.
            var overlayInjection = (ExpeditionOverlayInjection)injection;
            
            ((RectTransform)transform).anchoredPosition = overlayInjection.Position;
            Widget.Initialize(overlayInjection.Model.ResourcesManager.GetResourceValue(ExpeditionResource.Stars), null);
        }
    }
}
