/*
 * Holds constant path strings, each built by appending a name to one shared prefix constant.
 */
namespace Expeditions
{
    public static class EEConstants
    {
        /// <summary>
        /// Because every other constant is a compile-time concatenation of this prefix, editing it
        /// renames all of them at once; for example, CreateAssetMenuPalette becomes this prefix
        /// followed by Palette.
        /// </summary>
        public const string CreateAssetMenu = "#Expeditions/";
        public const string CreateAssetMenuPalette = CreateAssetMenu + "Palette";
        public const string CreateAssetMenuBrush = CreateAssetMenu + "Brush";
        public const string CreateAssetMenuBrushMirror = CreateAssetMenu + "BrushMirror";
        public const string CreateAssetMenuResource = CreateAssetMenu + "Resource";
        public const string CreateAssetMenuMapResources = CreateAssetMenu + "MapResources";
        public const string CreateAssetMenuDestructibleObjectsTable = CreateAssetMenu + "DestructibleObjectsTable";
        public const string CreateAssetMenuBuildingObjectsTable = CreateAssetMenu + "BuildingObjectsTable";
        public const string CreateAssetMenuDecorationsObjectsTable = CreateAssetMenu + "DecorationsObjectsTable";
    }
}
