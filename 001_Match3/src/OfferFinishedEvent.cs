/*
 * UI event naming a finished offer and why it finished; CompleteOfferPackCommand and
 * FinishExpiredOfferPacksCommand raise it.
 */
using Welrafen.MCMU.GD;
using Events.UIEvents;

public class OfferFinishedEvent : UIEventBase
{
    public readonly string OfferId;
    public readonly OfferFinishReason Reason;

    public OfferFinishedEvent(string offerId, OfferFinishReason reason)
    {
        OfferId = offerId;
        Reason = reason;
    }
}
