/*
 * Languages with explicit codes 0 to 8; RU is 0, so a default value reads as RU.
 */
namespace Welrafen.MCMU.GD {
    public enum Language {
        RU = 0,
        EN = 1,
        DE = 2,
        ES = 3,
        FR = 4,
        PT = 5,
        JA = 6,
        KO = 7,
        ZH = 8
    }
}
