namespace Town.Buildings.View
{
    /// <summary>The building being built: its sphere glows and plays.</summary>
    public class Open : BuildingViewState
    {
        public Open(BuildingView view, TownViewSystem viewSystem) : base(view, viewSystem)
        {
        }

        public override void OnEnter()
        {
            View.State = BuildingState.Open;
            View.Building.SetActive(false);
            View.Sphere.ToNormal();
            View.Sphere.NextGlow.SetActive(true);
            View.Sphere.SphereAnimator.PlayDefault();
        }
    }
}
