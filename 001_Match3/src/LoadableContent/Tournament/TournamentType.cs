/*
 * Tournament kinds; colors are 0 to 3, Bonus is 100 and Bonuses is -1.
 */
namespace LoadableContent.Tournament
{
    public enum TournamentType
    {
        Color = 0,
        ColorBlue = 1,
        ColorGreen = 2,
        ColorYellow = 3,

        Bonus = 100,
        Bonuses = -1
    }
}
