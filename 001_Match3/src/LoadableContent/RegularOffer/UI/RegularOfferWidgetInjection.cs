/*
 * Carries the regular-offer model to its widget, building the widget prefab path from the model's
 * TemplateID and the given prefab name, and passing the root ID, the model's ID and 0 to the base
 * injection.
 */
using UI.Components.Module;
using UI.Widgets;
using Utils;

namespace LoadableContent.RegularOffer.UI
{
    public class RegularOfferWidgetInjection : ModuleInjection
    {
        public readonly RegularOfferModel Model;

        public RegularOfferWidgetInjection(RegularOfferModel model, string prefab, string rootID) :
            base($"Assets/Events/RegularOffer/{model.TemplateID}/Prefabs/Inject/{prefab}.prefab", rootID, model.ID, 0)
        {
            Model = model;
        }
    }
}
