public class ComicsState
{
    public bool InitialComicsCompleted = false;
    public bool CurrentComicsCompleted = true;
}
