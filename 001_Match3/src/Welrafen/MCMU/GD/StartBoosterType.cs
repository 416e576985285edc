/*
 * Start boosters numbered 1 to 3, with None as zero.
 */
namespace Welrafen.MCMU.GD
{
    public enum StartBoosterType
    {
        None = default,
        BombAndCross = 1,
        Rainbow = 2,
        RainbowAndBlast = 3
    }
}
