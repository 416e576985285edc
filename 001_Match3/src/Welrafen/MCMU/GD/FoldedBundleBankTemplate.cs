/*
 * Adds MinLastPaymentDays to the unfolded bank entry and inherits its lazily parsed bundle ids.
 */
namespace Welrafen.MCMU.GD
{
    public class FoldedBundleBankTemplate : UnfoldedBundleBankTemplate
    {
        public readonly int MinLastPaymentDays;
    }
}
