/*
 * Map layers numbered 1 to 10, with None as the default zero value.
 */
namespace Expeditions.Map
{
    public enum MapLayer
    {
        None = default,

        Water = 1,
        Ground = 2,
        Roads = 3,
        Decals = 4,
        Clouds = 5,
        Hidden = 6,
        Main = 7,
        NPC = 8,
        
        Overlay = 9,
        SubMain = 10
    }
}
