/*
 * Replays the open-state animation on a building of the currently shown world. It takes the last
 * building view whose state is Open from the current world view. It then enters a fresh Open state
 * for that view, using the TownViewSystem passed in at construction.
 */
using Weldavo.Core.Extensions;
using Events.UIEvents.Town;
using Town;
using Town.Buildings;
using Town.Buildings.View;

namespace EventHandlers
{
    public class AnimateCurrentOpenBuildingHandler : EventHandler<AnimateCurrentOpenBuildingEvent>
    {
        private readonly TownViewSystem _townViewSystem;

        public AnimateCurrentOpenBuildingHandler(TownViewSystem townViewSystem)
        {
            _townViewSystem = townViewSystem;
        }
        
        public override void Handle(GameSession gameSession, AnimateCurrentOpenBuildingEvent e)
        {
            // The search goes in list order, so the last listed open building is picked.
            var view = _townViewSystem.GetCurrent().BuildingViews.List.Last(buildingView => buildingView.State == BuildingState.Open);
            if (view != null)
            {
                new Open(view, _townViewSystem).OnEnter();
            }
        }
    }
}
