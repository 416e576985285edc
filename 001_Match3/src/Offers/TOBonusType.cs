/*
 * Enumerates three bonus kinds plus an ANY value, in this order.
 */
namespace Offers
{
    public enum TOBonusType
    {
        BLAST,
        CROSS,
        BOMB,
        ANY
    }
}
