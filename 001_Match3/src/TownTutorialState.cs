public class TownTutorialState
{
    public bool InitialTutorialCompleted = false;
    public bool FirstBuildingAnimated = false;

    public void SetFirstBuildingAnimated()
    {
        FirstBuildingAnimated = true;
    }
}
