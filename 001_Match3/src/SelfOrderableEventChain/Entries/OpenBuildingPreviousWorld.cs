/*
 * Building-opening entry with the effect_OPEN_BUILDING_PREVIOUS_WORLD id. All of its behavior
 * comes from OpenBuildingBase.
 */
namespace SelfOrderableEventChain.Entries
{
    internal class OpenBuildingPreviousWorld : OpenBuildingBase
    {
        public OpenBuildingPreviousWorld() : base(ChainEntryId.effect_OPEN_BUILDING_PREVIOUS_WORLD)
        {
        }
    }
}
