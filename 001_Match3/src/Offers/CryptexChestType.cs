/*
 * Cryptex chest tiers, numbered implicitly from zero, Bronze to Gold.
 */
namespace Offers
{
    public enum CryptexChestType
    {
        Bronze,
        Silver,
        Gold
    }
}
