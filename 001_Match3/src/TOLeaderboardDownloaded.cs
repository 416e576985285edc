/*
 * UI event carrying a tournament state id and its downloaded tournament data.
 */
using Events.UIEvents;
using LoadableContent.Tournament;

public class TOLeaderboardDownloaded : UIEventBase
{
  public readonly string ToStateId;
  public readonly TournamentData TournamentData;

  public TOLeaderboardDownloaded(string toStateId, TournamentData tournamentData)
  {
    this.ToStateId = toStateId;
    this.TournamentData = tournamentData;
  }
}
