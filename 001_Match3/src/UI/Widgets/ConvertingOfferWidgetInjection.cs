/*
 * Carries an active converting offer into a widget's initialization. The base injection is tagged
 * with the ConvertingOffer widget type, and the receiving module reads the offer from Model.
 */
using UI.Common;
using UI.Components.Module;
using UI.TownMainUI;

namespace UI.Widgets
{
    public class ConvertingOfferWidgetInjection : ModuleInjection
    {
        public readonly global::ConvertingOffer.ActiveConvertingOffer Model;

        public ConvertingOfferWidgetInjection(global::ConvertingOffer.ActiveConvertingOffer model, string path, string rootID, string instanceID)
            : base(path, rootID, instanceID, WidgetType.ConvertingOffer)
        {
            Model = model;
        }
    }
}
