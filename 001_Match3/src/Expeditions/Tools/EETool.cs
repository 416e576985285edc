/*
 * Tool kinds numbered 1 to 7, with None as the default zero value.
 */
namespace Expeditions.Tools
{
    public enum EETool
    {
        None = default,

        Brush = 1,
        Analyzer = 2,
        
        Mover = 3,
        
        HiddenVisual = 4,
        Settings = 5,
        TilesMeta = 6,
        
        ObjectSettings = 7,
    }
}
