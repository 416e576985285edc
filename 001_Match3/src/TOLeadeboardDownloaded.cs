/*
 * UI event pairing a tournament state id with the TournamentData downloaded for it; both fields
 * are read-only.
 */
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Offers;

public class TOLeadeboardDownloaded : UIEventBase
{
    public readonly string ToStateId;
    public readonly TournamentData TournamentData;
    
    public TOLeadeboardDownloaded(string toStateId, TournamentData tournamentData)
    {
        ToStateId = toStateId;
        TournamentData = tournamentData;
    }
}
