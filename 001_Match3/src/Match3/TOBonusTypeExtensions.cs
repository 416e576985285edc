/*
 * Converts tournament bonus kinds to the board's BonusType, and tests whether a given board bonus
 * counts for a tournament bonus setting.
 */
using LoadableContent.TournamentsGD;

namespace Match3
{
    public static class TOBonusTypeExtensions
    {
        public static BonusType ToBonusType(this TOBonusType toBonusType)
        {
            switch(toBonusType)
            {
                case TOBonusType.BLAST: return BonusType.BLAST;
                case TOBonusType.CROSS: return BonusType.CROSS;
                case TOBonusType.BOMB:  return BonusType.BOMB;
                // ANY, and any value outside the named members, falls through to NONE, so ANY
                // never yields a concrete bonus.
                default:                return BonusType.NONE;
            }
        }

        public static bool IsBonusType(this TOBonusType toBonusType, BonusType bonusType)
        {
            // NONE is checked before ANY. So IsBonusType(ANY, NONE) is false, IsBonusType(ANY,
            // CROSS) is true, and BLAST tested against BOMB is false.
            if (bonusType == BonusType.NONE)                            return false;
            if (toBonusType == TOBonusType.ANY)                         return true;
            if (bonusType == BonusType.BLAST && toBonusType == TOBonusType.BLAST) return true;
            if (bonusType == BonusType.CROSS && toBonusType == TOBonusType.CROSS) return true;
            if (bonusType == BonusType.BOMB  && toBonusType == TOBonusType.BOMB)  return true;
            return false;
        }
    }
}
