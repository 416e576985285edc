/*
 * Game data bundle names, numbered implicitly 0 to 2 from Locales_Data.
 */
namespace Welrafen.Managers.Bundles
{
    public enum GameDataBundleNames
    {
        Locales_Data,
        Levels_Data,
        Intro_Cutscene
    }
}
