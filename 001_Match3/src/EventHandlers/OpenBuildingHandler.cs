using System.Linq;
using Events.UIEvents.Town;
using Town;
using Town.Buildings;
using Town.Buildings.View;
using Town.Buildings.View.Sphere;

namespace EventHandlers
{
    /// <summary>
    /// Opens the building just earned (the one before the building being built, or in a world shown as it was before
    /// its last building, that last one): its sphere shows and plays the destroy animation, then the building stands
    /// and the event's callback gets the building's name; with no building to open there is no callback (the chain's
    /// open-building entries are instant, so a callback then would resume the entry after them).
    /// </summary>
    public class OpenBuildingHandler : EventHandler<OpenBuildingEvent>
    {
        private readonly TownViewSystem _townViewSystem;

        public OpenBuildingHandler(TownViewSystem townViewSystem)
        {
            _townViewSystem = townViewSystem;
        }

        public override void Handle(GameSession gameSession, OpenBuildingEvent e)
        {
            var views = _townViewSystem.GetCurrent()?.BuildingViews.List;
            var current = views?.FindIndex(b => b.State == BuildingState.Open) ?? -1;
            var view = current > 0 ? views[current - 1] : current < 0 ? views?.LastOrDefault(b => b.State == BuildingState.Closed) : null;
            if (view == null)
            {
                return;
            }

            new Open(view, _townViewSystem).OnEnter();
            view.Sphere.SphereAnimator.Play(SphereAnimation.Destroy, () =>
            {
                new Opened(view, _townViewSystem).OnEnter();
                e.OnOpened?.Invoke(view.name);
            }, true);
        }
    }
}
