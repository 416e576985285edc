/// <summary>
/// Empty abstract base for the data handed to a window's Open method.
/// </summary>
public abstract class LDBaseWindowModel
{
    
}
