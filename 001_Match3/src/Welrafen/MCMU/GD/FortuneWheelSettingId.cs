/*
 * Fortune wheel settings; the only member, MinLvl, is 1, so zero matches none.
 */
namespace Welrafen.MCMU.GD {
    public enum FortuneWheelSettingId {
        MinLvl = 1
    }
}
