/*
 * Two dynamite kinds, Normal at 0 and Chargeable at 1.
 */
namespace Expeditions.Map.Dynamite
{
    public enum DynamiteType
    {
        Normal,
        Chargeable
    }
}
