/*
 * Runs one regular-offer instance. On initialization it fills in any missing block, group and
 * offer IDs in the saved data and saves progress once if anything was filled. The block comes from
 * the manifest entry's audience, the group is the first whose requirements pass, and the offer is
 * chosen among the group's least-chosen offers using the group's order. Block, Group and Offer are
 * resolved lazily from those saved IDs, each from the one before it, so the IDs must be set before
 * they are read. The model also decides whether it may start, checks store availability, applies
 * rewards and supplies its side widget.
 */
using System.Collections.Generic;
using System.Linq;
using LoadableContent.Core;
using LoadableContent.Core.Manifest.Entries;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using Utils;

namespace LoadableContent.RegularOffer
{
    public class RegularOfferModel : LCModel
    {
        private IBlock _block;
        private IGroup _group;
        private IOffer _offer;

        public long Autoshow { get; set; }

        private IRegularOfferConfig RegularOfferConfig => Config as IRegularOfferConfig;
        private RegularOfferData RegularOfferData => Data as RegularOfferData;

        public RegularOfferModel(GameSession session, LCData data, IManifestEntry entry) : base(session, data, entry)
        {
            Sender = new ROEventSender(session, data);
        }

        /// <summary>
        /// Each getter caches a non-null result, while a null lookup is retried on the next read;
        /// changing a saved ID after the first read does not refresh the cached value.
        /// </summary>
        public IBlock Block => _block ?? (_block = RegularOfferConfig.GetBlock(RegularOfferData.BlockID));
        public IGroup Group => _group ?? (_group = Block.GetGroup(RegularOfferData.GroupID));
        public IOffer Offer => _offer ?? (_offer = Group.GetOffer(RegularOfferData.OfferID));

        public override Dictionary<object, System.Action<AsyncOperationHandle<object>>> Initialize(LCConfig config)
        {
            base.Initialize(config);
            bool neededSave = false;
            // Steps run block, then group, then offer, because InitializeGroup reads Block and
            // InitializeOffer reads Group, and each resolves from the ID set in the step before.
            if (string.IsNullOrEmpty(RegularOfferData.BlockID))
            {
                InitializeBlock(Entry);
                neededSave = true;
            }

            if (string.IsNullOrEmpty(RegularOfferData.GroupID))
            {
                InitializeGroup(GameSession);
                neededSave = true;
            }

            if (string.IsNullOrEmpty(RegularOfferData.OfferID))
            {
                InitializeOffer(GameSession);
                neededSave = true;
            }

            // Saves once however many IDs were filled, and not at all when all three were already
            // present.
            if (neededSave)
            {
                GameSession.PlayerProgress.SavePlayerProgress();
            }

            return null;
        }

        private void InitializeBlock(IManifestEntry entry)
        {
            Debug.Log("initialize block: " + entry.Audience);
            RegularOfferData.BlockID = entry.Audience;
        }

        private void InitializeGroup(GameSession session)
        {
            // The requirement checker receives the block's evaluation interval under the key
            // evaluation_period.
            var parameters = new Collections.UnclassifiedDictionary
            {
                {"evaluation_period", session.LCHelper.GetEvaluationInterval(Block.ID)}
            };
            Debug.Log($"initialize group: {parameters.GetInt("evaluation_period")}s - period");
            var groups = Block.GetGroups();
            // Groups are tried in config order, and the first whose requirements pass
            // session.Checker is stored.
            foreach (IGroup group in groups)
            {
                Debug.Log($"initialize group: {group.ID} check with {group.GetRequirements().Count} requirements");
                if (session.Checker.Check(group.GetRequirements(), parameters))
                {
                    Debug.Log("initialize group: " + group.ID + " selected");
                    RegularOfferData.GroupID = group.ID;
                    return;
                }
            }

            // When no group passes, the last group in the block is used.
            RegularOfferData.GroupID = groups[groups.Count - 1].ID;
            Debug.Log("initialize group: " + RegularOfferData.GroupID + " fallback group initialized");
        }

        private void InitializeOffer(GameSession session)
        {
            // Counts how many saved regular-offer records already point at each offer of the
            // group, keeps only the offers with the lowest count, then picks by the group's order.
            // Example: offers A, B and C with saved records A, A, B, C give counts 2, 1, 1; the
            // minimum is 1, so the candidates are B and C. Series then picks B, and Random picks B
            // or C.
            List<string> offersIDs = new List<string>();
            Dictionary<string, int> offersCount = new Dictionary<string, int>();
            foreach (IOffer offer in Group.GetOffers())
            {
                offersIDs.Add(offer.ID);
                offersCount[offer.ID] = 0;
            }

            // Records whose OfferID is not among this group's offers are ignored.
            foreach (RegularOfferData offer in session.PlayerProgress.RegularOffer.Data)
            {
                if (offersIDs.Contains(offer.OfferID))
                {
                    offersCount[offer.OfferID] += 1;
                }
            }

            Debug.Log("initialize offer:    found " +
                      string.Join(", ", offersCount.Select(pair => pair.Key + ": " + pair.Value)));

            int minCount = int.MaxValue;
            foreach (int count in offersCount.Values)
            {
                if (minCount > count)
                {
                    minCount = count;
                }
            }

            // Removes from offersIDs rather than from offersCount, the collection being
            // enumerated; the remaining candidates keep config order.
            foreach (var pair in offersCount)
            {
                if (pair.Value > minCount)
                {
                    offersIDs.Remove(pair.Key);
                }
            }

            Debug.Log("initialize offer: selected " + string.Join(", ", offersIDs));

            Order selectOrder = Group.GetOrder();
            switch (selectOrder)
            {
                case Order.Random:
                    RegularOfferData.OfferID = RandomUtils.GetRandomElement(offersIDs);
                    break;
                // Series and any order not listed take the first remaining candidate in config
                // order.
                case Order.Series:
                default:
                    RegularOfferData.OfferID = offersIDs[0];
                    break;
            }

            Debug.Log($"initialize offer: {RegularOfferData.OfferID} selected with {Group.GetOrder()}");
        }

        public override bool Start()
        {
            base.Start();

            // The template ExpeditionRegularOffer starts regardless; any other template starts
            // only when the converting-offer state reports no active offer.
            return TemplateID == "ExpeditionRegularOffer" || !GameSession.PlayerProgress.ConvertingOfferState.HaveActiveOffer();
        }

        public void Reward(IOffer offer)
        {
            // Applies the offer's items, finishes this content with reason Applied, then saves
            // progress. MultiOffer.GetItems throws NotSupportedException, so for multi offers the
            // item list comes from OfferA or OfferB.
            RewardHelper.ApplyRewards(GameSession.PlayerProgress, GameSession, offer.GetItems(), 0, ID);
            GameSession.ContentManager.Finish(this, Welrafen.MCMU.GD.OfferFinishReason.Applied);
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public bool IsAvailable()
        {
            // True only when every full product ID of the current offer resolves through the
            // in-app manager: two lookups for a single offer, four for a multi offer. The widget
            // shows the no-internet notice otherwise.
            return Offer.GetProducts().All(productID => GameSession.InAppGameManager.GetProductById(productID) != null);
        }

        public override global::UI.Components.Module.ModuleInjection GetWidget()
        {
            return new UI.RegularOfferWidgetInjection(this, "RegularOfferWidget", "side_widgets");
        }
    }
}
