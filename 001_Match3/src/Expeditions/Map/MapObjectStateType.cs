/*
 * Map object state kinds, starting with None so the default is None.
 */
namespace Expeditions.Map
{
    public enum MapObjectStateType
    {
        None,
        SubVisible,
        Available,
        Completed,
        Despawned
    }
}
