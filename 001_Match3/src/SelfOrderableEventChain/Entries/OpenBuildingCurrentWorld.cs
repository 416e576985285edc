/*
 * Building-opening entry with the effect_OPEN_BUILDING_CURRENT_WORLD id. All of its behavior comes
 * from OpenBuildingBase.
 */
namespace SelfOrderableEventChain.Entries
{
    internal class OpenBuildingCurrentWorld : OpenBuildingBase
    {
        public OpenBuildingCurrentWorld() : base(ChainEntryId.effect_OPEN_BUILDING_CURRENT_WORLD)
        {
        }
    }
}
