/*
 * Tournament bonus kinds; TOBonusTypeExtensions lets ANY match every bonus except NONE.
 */
namespace LoadableContent.TournamentsGD
{
    public enum TOBonusType
    {
        BLAST, CROSS, BOMB, ANY
    }
}
