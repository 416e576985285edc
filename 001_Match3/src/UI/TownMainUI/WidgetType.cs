/*
 * Widget kinds, numbered implicitly from zero in declaration order.
 */
namespace UI.TownMainUI
{
    public enum WidgetType
    {
        Ruby,
        Lives,
        Mail,
        FortuneWheel,
        ConvertingOffer
    }
}
