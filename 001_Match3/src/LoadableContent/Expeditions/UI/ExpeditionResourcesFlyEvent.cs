/*
 * Carries a position and a resources container as a UI event. ExpeditionsHUD handles it by flying
 * those resources from that position toward their matching widgets.
 */
using static Expeditions.Map.Events.AnimateGiveResources;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
    public class ExpeditionResourcesFlyEvent : Events.UIEvents.UIEventBase
    {
        public Vector2 Position { get; }

        public ResourcesContainer Container { get; }

        public ExpeditionResourcesFlyEvent(Vector2 position, ResourcesContainer container)
        {
            Position = position;
            Container = container;
        }
    }
}
