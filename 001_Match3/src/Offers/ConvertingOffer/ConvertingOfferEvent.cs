/*
 * Event that carries the active converting offer, raised as STARTED when an offer is spawned and
 * as FINISHED when it is bought.
 */
using Events;

namespace Offers.ConvertingOffer {
public class ConvertingOfferEvent : Event {
    public const string STARTED = "ConvertingOfferEvent.STARTED";
    public const string FINISHED = "ConvertingOfferEvent.FINISHED";

    public readonly global::ConvertingOffer.ActiveConvertingOffer Offer;

    public ConvertingOfferEvent(string type, global::ConvertingOffer.ActiveConvertingOffer offer) : base(type) {
        Offer = offer;
    }
}
}
