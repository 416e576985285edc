namespace Town
{
    /// <summary>One way of showing the loaded world's buildings; the view system is handed to it to apply it.</summary>
    public abstract class TownViewBehavior
    {
        public abstract void Set(TownViewSystem viewSystem);
    }
}
