/*
 * Expedition resource kinds with explicit values; None is the zero default, no member has 12,
 * Sun_Part is 13, and Stars stands apart at 100.
 */
namespace LoadableContent.Expeditions.Resources
{
    public enum ExpeditionResource
    {
        None = default,
        
        Energy = 1,
        Dynamite = 2,
        ChargeableDynamite = 3,
        
        // common
        Hammer = 4,
        Saw = 5,
        
        // Decorations
        Wooden = 6,
        Leafs = 7,
        Berries = 8,
        Rocks = 9,
        Crystal = 10,
        Fruits = 11,
        
        // HUD
        Sun_Part = 13,
        
        Stars = 100
    }
}
