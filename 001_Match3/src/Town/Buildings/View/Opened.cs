namespace Town.Buildings.View
{
    /// <summary>Built: the building stands, its sphere is gone.</summary>
    public class Opened : BuildingViewState
    {
        public Opened(BuildingView view, TownViewSystem viewSystem) : base(view, viewSystem)
        {
        }

        public override void OnEnter()
        {
            View.State = BuildingState.Opened;
            View.Sphere.DisableAll();
            View.Building.SetActive(true);
        }
    }
}
