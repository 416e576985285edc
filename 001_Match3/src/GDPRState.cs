/// <summary>
/// Holds one consent flag, false until something sets IsAccepted.
/// </summary>
public class GDPRState
{
    public bool IsAccepted = false;
}
