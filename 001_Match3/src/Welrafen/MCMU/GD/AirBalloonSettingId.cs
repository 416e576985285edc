/*
 * Air balloon setting keys counting up from MinLvl at 1 to 5.
 */
namespace Welrafen.MCMU.GD {
    public enum AirBalloonSettingId {
        MinLvl = 1,
        LosesInRowToDecrementDifficulty,
        
        Reward_UnlimLivesSeconds,
        Reward_Ruby,
        Reward_InitialPremiumRuby
    }
}
