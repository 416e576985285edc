/*
 * Tournament phases Initial, Actual and Result, numbered 0 to 2.
 */
namespace LoadableContent.Tournament
{
    public enum TournamentStatus
    {
        Initial,
        Actual,
        Result
    }
}
