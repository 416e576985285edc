using UI.Core.Popup;

namespace LoadableContent.Expeditions.UI
{
    /// The tutorial screen shown over the quests screen; its prefab holds the hints.
    public class QuestsTutorialUI : ExpeditionsPopup
    {
    }
}
