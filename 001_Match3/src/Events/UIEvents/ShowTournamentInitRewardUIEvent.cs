/*
 * Data-free UI event handled by ShowTournamentInitRewardUIHandler.
 */
namespace Events.UIEvents
{
    public class ShowTournamentInitRewardUIEvent : UIEventBase
    {

    }
}
