/*
 * Object kinds with mixed numbering: the first eight count up from None at 0, the rest are fixed.
 */
namespace Expeditions.Palette
{
    public enum ObjectSpecificType
    {
        None,
        
        Decal,
        Destructible,
        Chest,
        Decoration,
        Building,
        Blocker,

        BlockingBuilding,

        Ground = 75,
        Roads = 77,
        Water = 80,
        Cloud = 100,
        Overlay = 200,
        Dynamite = 201,
        
        /// <summary>
        /// Implicit values stop at BlockingBuilding, which is 7, so NPC at 8 collides with no other
        /// member.
        /// </summary>
        NPC = 8
    }
}
