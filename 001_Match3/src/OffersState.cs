/*
 * Keeps every offer state in one list and looks offers up by id or by type name, with lookup by id
 * returning null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

    public class OffersState
    {
        public readonly List<OfferStateBase> Offers;

        public OffersState()
        {
            Offers = new List<OfferStateBase>();
        }

        public OfferStateBase GetOfferById(string offerId)
        {
            OfferStateBase result = Offers.FirstOrDefault(o => o.Id == offerId);

            return result;
        }

        /// <summary>
        /// Both "regular_offer" and any unknown type return the Offers list itself, so changes to
        /// the result change the state. "unique_pack_offer" returns a new list holding only
        /// UniqueOfferDataState entries.
        /// </summary>
        public List<OfferStateBase> GetOffersByType(string type)
        {
            switch (type)
            {
                case "regular_offer":
                    return Offers;
                case "unique_pack_offer":
                    return Offers.OfType<UniqueOfferDataState>().Cast<OfferStateBase>().ToList();
                default:
                    return Offers;
            }
        }
    }
