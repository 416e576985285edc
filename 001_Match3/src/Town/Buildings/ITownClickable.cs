namespace Town.Buildings
{
    /// <summary>A town object that answers a press, a release and a click on it.</summary>
    public interface ITownClickable
    {
        void OnClick();
        void OnDown();
        void OnUp();
    }
}
