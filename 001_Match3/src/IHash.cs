/// <summary>
/// Contract for mapping a uint to a uint hash, with explicit disposal.
/// </summary>
public interface IHash
{
    uint hash(uint hashable);
    void dispose();
}
