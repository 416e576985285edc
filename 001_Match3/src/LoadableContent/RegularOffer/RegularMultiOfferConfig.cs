/*
 * Describes a regular-offer config in which each offer bundles two sub-offers. The config holds
 * blocks, each block holds groups, and each group holds multi-offers plus the requirements for
 * choosing that group. Every lookup by ID uses List.Find, so a missing ID gives null and repeated
 * IDs resolve to the first match. A multi-offer exposes the product IDs of both sub-offers but
 * throws NotSupportedException for items, a single item and discount, so those values come from
 * OfferA and OfferB directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoadableContent.Core;
using Utils.LocaleData;

namespace LoadableContent.RegularOffer
{
    public class RegularMultiOfferConfig : LCConfig, IRegularOfferConfig
    {
        public List<MultiBlock> Blocks;

        public IBlock GetBlock(string blockID)
        {
            return Blocks.Find(block => block.ID == blockID);
        }
    }

    [Serializable]
    public class MultiBlock : IBlock
    {
        public string BlockID;
        public List<MultiGroup> Groups;
        public string ID => BlockID;

        public List<IGroup> GetGroups()
        {
            // Returns a new list, so changing it leaves Groups untouched.
            return Groups.ToList<IGroup>();
        }

        public IGroup GetGroup(string groupID)
        {
            return Groups.Find(group => group.ID == groupID);
        }
    }

    [Serializable]
    public class MultiGroup : IGroup
    {
        public string GroupID;
        public Order Order;
        public List<MultiOffer> Offers;
        public List<Requirements.Requirement> Requirements;
        public string ID => GroupID;

        public Order GetOrder()
        {
            return Order;
        }

        public IEnumerable<IOffer> GetOffers()
        {
            return Offers.ToList<IOffer>();
        }

        public IOffer GetOffer(string offerID)
        {
            return Offers.Find(offer => offer.ID == offerID);
        }

        public List<Requirements.Requirement> GetRequirements()
        {
            return Requirements;
        }
    }

    [Serializable]
    public class MultiOffer : IOffer
    {
        public string OfferID;
        public Offer OfferA;
        public Offer OfferB;
        public string ID => OfferID;

        public IEnumerable<Reward> GetItems()
        {
            throw new NotSupportedException();
        }

        public Reward GetItem(Welrafen.MCMU.GD.RewardType type, Welrafen.MCMU.GD.ItemType item = Welrafen.MCMU.GD.ItemType.None)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<string> GetProducts()
        {
            // Yields OfferA's two full product IDs followed by OfferB's two, four in all.
            return OfferA.GetProducts().Concat(OfferB.GetProducts());
        }

        public int GetDiscount()
        {
            throw new NotSupportedException();
        }
    }
}
