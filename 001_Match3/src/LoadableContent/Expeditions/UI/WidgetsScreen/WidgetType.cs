/*
 * Widget kinds for a widgets screen, implicitly numbered from Energy at 0.
 */
namespace LoadableContent.Expeditions.UI.WidgetsScreen
{
    public enum WidgetType
    {
        Energy,
        FindAvailable,
        FindUnavailable,
        
        Build,
        Stars,
        
        TutorialHand,
        Timer
    }
}
