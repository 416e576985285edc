/*
 * Describes the single-offer form of the regular-offer config: blocks hold groups, and groups hold
 * offers. Each offer pairs an old and a new product ID with a discount and a list of reward items.
 * Lookups by ID use List.Find, which returns null when nothing matches and the first entry when
 * IDs repeat. Offer also supplies the static helper that turns a short product ID into a
 * store-specific in-app ID, which the popups and the availability check use.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.Core;
using Utils;
using Utils.LocaleData;

namespace LoadableContent.RegularOffer
{
    public class RegularOfferConfig : LCConfig, IRegularOfferConfig
    {
        public List<Block> Blocks;

        public IBlock GetBlock(string blockID)
        {
            return Blocks.Find(block => block.ID == blockID);
        }
    }

    [Serializable]
    public class Block : IBlock
    {
        public string BlockID;
        public List<Group> Groups;
        public string ID => BlockID;

        public List<IGroup> GetGroups()
        {
            return Groups.ToList<IGroup>();
        }

        public IGroup GetGroup(string groupID)
        {
            return Groups.Find(group => group.ID == groupID);
        }
    }

    [Serializable]
    public class Group : IGroup
    {
        public string GroupID;
        public Order Order;
        public List<Offer> Offers;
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
    public class Offer : IOffer
    {
        public string OfferID;
        public string OldProductID;
        public string NewProductID;
        public int Discount;
        public List<Reward> Items;
        public string ID => OfferID;

        public IEnumerable<Reward> GetItems()
        {
            return Items;
        }

        public Reward GetItem(Welrafen.MCMU.GD.RewardType type, Welrafen.MCMU.GD.ItemType item = Welrafen.MCMU.GD.ItemType.None)
        {
            // Matches both reward type and item type, so the default ItemType.None finds only a
            // reward stored with None; null comes back when nothing matches.
            return Items.Find(reward => reward.Type == type && reward.Item == item);
        }

        public int GetDiscount()
        {
            return Discount;
        }

        public IEnumerable<string> GetProducts()
        {
            // Always two entries, old first and new second, both expanded to full store IDs;
            // RegularOfferModel.IsAvailable requires each one to resolve.
            return new List<string> {GetFullProductID(OldProductID), GetFullProductID(NewProductID)};
        }

        /// <summary>
        /// Prefixes the short ID and passes the result through Constants.StoreSpecificInappID. The
        /// popups call this before GetProductById, while the purchase path passes the short
        /// NewProductID to GetInAppProductTemplate.
        /// </summary>
        public static string GetFullProductID(string productID)
        {
            return Constants.StoreSpecificInappID($"com.dorvavel.iccu.product.{productID}");
        }
    }
}
