using System.Linq;
using Events.UIEvents.Town;
using Town;
using Town.Buildings;
using Town.Buildings.View;
using Town.Buildings.View.Sphere;

namespace EventHandlers
{
    /// <summary>
    /// Opens the town's next building: its sphere plays the destroy animation, then the building stands and the
    /// event's callback gets the building's name; with no building to open the callback gets none at once.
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
            var view = _townViewSystem.GetCurrent()?.BuildingViews.List.FirstOrDefault(b => b.State == BuildingState.Open);
            if (view == null)
            {
                e.OnOpened?.Invoke(null);
                return;
            }

            view.Sphere.SphereAnimator.Play(SphereAnimation.Destroy, () =>
            {
                new Opened(view, _townViewSystem).OnEnter();
                e.OnOpened?.Invoke(view.name);
            }, true);
        }
    }
}
