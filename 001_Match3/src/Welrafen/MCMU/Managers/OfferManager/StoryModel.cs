/*
 * Wraps one active story, combining its parsed config, its manifest entry and its saved player
 * state. The current quest is the first in config order that still has an unbought item, and
 * purchases go only into that quest, which keeps quests in order. Coins spent and earned are
 * measured against the total item price, taken at the newbie or regular price according to a flag
 * read from the saved stories state.
 */
using System;
using System.Linq;
using Weldavo.Core.Extensions;
using Offers;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Welrafen.MCMU.Utils;
using UnityEngine;

namespace Welrafen.MCMU.Managers.OfferManager
{
    public class StoryModel : Events.UIEvents.UIEventSubscriber, IDisposable
    {
        public readonly StoryConfig Config;
        public readonly EntrySE Entry;
        public readonly StoryStateData State;
        private readonly GameSession _gameSession;
        private readonly IDisposable _updateLeaderboardTimer;

        public StoryModel(GameSession gameSession, StoryConfig config, StoryStateData state, EntrySE entry)
        {
            _gameSession = gameSession;
            Config = config;
            State = state;
            Entry = entry;
            Subscribe();
        }
        
        public void OnClicked()
        {
        }
        
        public void Dispose()
        {
            Unsubscribe();
        }
        
        protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
        {
             
        }
        
        public Offers.StoryConfig.Quest GetCurrentQuest()
        {
            // Quests are checked in config order: with Q1 fully bought and Q2 missing one item, Q2
            // is returned; when every item is bought the result is null.
            for (int i = 0; i < Config.quests.Count; i++)
            {
                var quest = Config.quests[i];
                var allBought = quest.items.All(a => State.boughtItemsIds.Contains(a.id));
                if (!allBought)
                {
                    return quest;
                }
            }
            return null;
        }

        public Offers.StoryConfig.Item GetNextItemToBuy()
        {
            var curQuest = GetCurrentQuest();
            if (curQuest == null)
                return null;
            
            return curQuest.items.FirstOrDefault(a => !State.boughtItemsIds.Contains(a.id));
        }
        
        public string GetCurrentItemId()
        {
            // Before the first purchase this gives an empty id even though items remain;
            // afterwards it is the next unbought item, or empty once all are bought.
            if (State.boughtItemsIds.Any())
                return GetNextItemToBuy()?.id ?? string.Empty;

            return string.Empty;
        }

        public bool BuyItem(string itemId, bool save)
        {
            // Only items in the current quest can be bought, so an item from a later quest is
            // refused until earlier quests are complete.
            var curQuest = GetCurrentQuest();
            if (curQuest == null)
            {
                Debug.LogError($"Can't buy item '{itemId}': curQuest == null");
                return false;
            }
            
            var item = curQuest.items.FirstOrDefault(a => a.id == itemId);
            if (item == null)
            {
                Debug.LogError($"Can't buy item '{itemId}': can't find item in quest '{curQuest.id}'");
                return false;
            }
            
            // The price follows the NewbieStarted flag when the purchase is made; a failed check
            // logs and leaves the state unchanged.
            int price = item.GetPrice(NewbieStarted);
            if (State.coins < price)
            {
                Debug.LogError($"Can't buy item '{itemId}': don't have enough coins ({State.coins}<{price})");
                return false;
            }
            
            State.boughtItemsIds.Add(item.id);
            State.coins -= price;
            State.lastItemBuyTime = DateTime.Now;

            // With save false the change stays in memory only and persisting is left to the
            // caller.
            if (save)
            {
                _gameSession.PlayerProgress.SavePlayerProgress();
                PlayerProgress.StateChanged();
            }
            return true;
        }

        public float GetProgress()
        {
            int maxQuest = Config.quests.Count;
            // Counts only fully bought quests: 3 quests with 1 complete give about 0.33; with no
            // quests this is 0f/0, which is NaN.
            int bought = Config.quests.Count(quest => quest.items.All(item => State.boughtItemsIds.Contains(item.id)));
            return 1.0f * bought / maxQuest;
        }

        private Offers.StoryConfig.Item GetItem(string itemId)
        {
            foreach (Offers.StoryConfig.Quest quest in Config.quests)
            {
                Offers.StoryConfig.Item item = quest.items.FirstOrDefault(a => a.id == itemId);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }
        
        public int GetItemPrice(string itemId)
        {
            Offers.StoryConfig.Item item = GetItem(itemId);
            if (item != null)
            {
                // An id not found in any quest is priced at 0.
                return item.GetPrice(NewbieStarted);
            }
            return 0;
        }


        public int GetTotalGainedCoins()
        {
            // Coins held plus the current prices of items already bought: 3 coins with bought
            // items priced 5 and 4 give 12.
            int gained = State.coins;
            foreach (string itemId in State.boughtItemsIds)
            {
                gained += GetItemPrice(itemId);
            }
            return gained;
        }

        public int GetMaxCoins()
        {
            int max = 0;
            foreach (Offers.StoryConfig.Quest quest in Config.quests)
            {
                foreach (Offers.StoryConfig.Item item in quest.items)
                {
                    max += item.GetPrice(NewbieStarted);
                }
            }
            return max;
        }

        /// <summary>
        /// Reads the flag of the stories state's active entry, not this model's own State.
        /// </summary>
        private bool NewbieStarted => _gameSession.PlayerProgress
            .StoriesState.GetActive().newbieStarted;

        public bool CanGainCoins()
        {
            // Compares against the full price of every item, so a win stops adding coins once all
            // coins needed for the story are earned.
            return GetTotalGainedCoins() < GetMaxCoins();
        }

        public bool IsAllItemsBought()
        {
            // A story with no quests or no items counts as fully bought.
            foreach (var quest in Config.quests)
            {
                foreach (var item in quest.items)
                {
                    if (!State.boughtItemsIds.Contains(item.id))
                        return false;
                }
            }
            return true;
        }
    }
}
