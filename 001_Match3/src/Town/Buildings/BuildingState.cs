namespace Town.Buildings
{
    public enum BuildingState
    {
        Closed,
        Open,
        Opened
    }
}
