/*
 * Offer configuration as a hierarchy: a config yields blocks by ID, each block holds groups, and
 * each group holds offers plus an order and requirements.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;

namespace LoadableContent.RegularOffer
{
    /// <summary>
    /// GetOrder on a group returns one of these; Series is 0 and the default.
    /// </summary>
    public enum Order
    {
        Series,
        Random
    }

    public interface IRegularOfferConfig
    {
        IBlock GetBlock(string blockID);
    }

    public interface IOffer
    {
        string         ID { get; }
        IEnumerable<Reward> GetItems();
        /// <summary>
        /// The item parameter defaults to ItemType.None, so a reward can be looked up by its type
        /// alone.
        /// </summary>
        Reward         GetItem (RewardType type, ItemType item = ItemType.None);
        
        IEnumerable<string> GetProducts ();
        int GetDiscount();
    }
    
    public interface IGroup
    {
        string ID { get; }
        Order GetOrder();
        IEnumerable<IOffer> GetOffers();
        IOffer GetOffer(string offerID);
        List<Requirements.Requirement> GetRequirements();
    }
    
    public interface IBlock {
        string ID { get; }
        List<IGroup> GetGroups();
        IGroup GetGroup(string groupID);
    }
}
