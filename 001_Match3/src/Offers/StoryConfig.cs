/*
 * Parsed form of one story offer: ordered quests of items bought with story coins, entry
 * requirements, and a reward with its dialogue id.
 */
using System.Collections.Generic;

using Welrafen.MCMU.GD;

namespace Offers {
    public class StoryConfig {
        public string id;
        public List<Quest> quests = new List<Quest>();
        public List<IGDRequirement> requierements = new List<IGDRequirement>();

        /// <summary>
        /// Unlike the lists above, this stays null unless a row sets Reward.
        /// </summary>
        public List<Reward> rewards;
        public string rewardDialogueID;

        public class Quest {
            public string id;
            public List<Item> items = new List<Item>();
        }

        public class Item {
            public string id;
            public string nameKey;
            public int price;
            public int priceForNewbies;

            /// <summary>
            /// A newbie price of zero or less counts as unset: price 10 with priceForNewbies 0
            /// gives 10 even for newbies, while priceForNewbies 6 gives 6.
            /// </summary>
            public int GetPrice(bool newbiePrice) {
                return newbiePrice && priceForNewbies > 0 ? priceForNewbies : price;
            }
        }
    }
}
