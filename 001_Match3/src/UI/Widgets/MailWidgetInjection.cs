/*
 * Carries a mail count and an optional expedition model into a mail widget's initialization. The
 * model defaults to null, and the base is tagged with the Mail widget type.
 */
using LoadableContent.Expeditions;
using UI.Common;
using UI.Components.Module;
using UI.TownMainUI;

namespace UI.Widgets
{
    public class MailWidgetInjection: ModuleInjection
    {
        public readonly int Count;
        public ExpeditionModel Model { get; }

        public MailWidgetInjection(int count, string path, string rootID, string instanceID, ExpeditionModel model = null) : base(path, rootID, instanceID, WidgetType.Mail)
        {
            Model = model;
            Count = count;
        }
    }
}
