/*
 * Item kinds; None is 0 and ruby is 10, each internal booster has a transient twin at its negated
 * value, and expedition items sit at 1001 to 1003.
 */
namespace Welrafen.MCMU.GD
{
    public enum ItemType
    {
        None = default,

        ruby = 10,

        /* internal use */
        bombAndCross = 50,
        rainbow = 51,
        rainbowAndBlast = 52,
        trickHummer = 100,

        transient_bombAndCross = -50,
        transient_rainbow = -51,
        transient_rainbowAndBlast = -52,
        transient_trickHummer = -100,
        // other types
        EEDynamite = 1001,
        EEChargeableDynamite = 1002,
        EEEnergy = 1003,
    }
}
