namespace Town.Buildings.View
{
    /// <summary>Not reached yet: no building, the sphere on its tray.</summary>
    public class Closed : BuildingViewState
    {
        public Closed(BuildingView view, TownViewSystem viewSystem) : base(view, viewSystem)
        {
        }

        public override void OnEnter()
        {
            View.State = BuildingState.Closed;
            View.Building.SetActive(false);
            View.Sphere.DisableAll();
            View.Sphere.SphereTray.SetActive(true);
        }
    }
}
