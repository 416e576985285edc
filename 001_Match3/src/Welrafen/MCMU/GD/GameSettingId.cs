/*
 * Game setting keys numbered 1 to 9 in declaration order, so inserting a member shifts every later
 * value.
 */
namespace Welrafen.MCMU.GD
{
    public enum GameSettingId
    {
        MinClientVersion = 1,
        GameDataVersion,
        ExtraTurnsInMatch3Price,
        ExtraBombTicksPrice,
        SecondsCountForRefillOneLife,
        MaxLivesCount,
        InitialRubyCount,

        ExtraTurnsInMatch3PriceSub,
        InitialTrickHummerCount
    }
}
