namespace Town.Buildings.View.Sphere
{
    public enum SphereAnimation
    {
        None,
        Normal,
        Click,
        Destroy
    }
}
