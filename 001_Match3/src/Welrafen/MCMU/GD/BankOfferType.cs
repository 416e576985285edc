/*
 * Bank offer tags; None is 1, so zero matches no member.
 */
namespace Welrafen.MCMU.GD
{
    public enum BankOfferType
    {
        None = 1,

        BestValue,
        Popular
    }
}
