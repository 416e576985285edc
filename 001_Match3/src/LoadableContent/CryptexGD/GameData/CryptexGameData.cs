/*
 * Setting keys and the two difficulty variants used for cryptex.
 */
namespace LoadableContent.CryptexGD.GameData
{
    public enum CryptexSettings
    {
        Requirements
    }

    public enum CryptexVariant
    {
        Standard,
        Hard
    }
}
