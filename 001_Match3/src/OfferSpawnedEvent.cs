using Events.UIEvents;

/// <summary>
///  this event needed to display the offer text when the offer appears, 
/// but before the shop window is opened so that the player has time to see it  
/// </summary>
public class OfferSpawnedEvent : UIEventBase
{
    public readonly string OfferId;

    /// <summary>
    /// Raised by the state containers right after a new offer is added.
    /// </summary>
    public OfferSpawnedEvent(string offerId)
    {
        OfferId = offerId;
    }
}
