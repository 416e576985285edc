/*
 * Holds one raw game-data row for a story offer with every column kept as a string.
 * StoryConfigContainer.Parse groups consecutive rows into stories, quests and items, and both
 * validation overrides do nothing.
 */
using System;

using Welrafen.MCMU.GD;

namespace Offers.Stories.Internal {

    [Serializable]
    public class StoryInfo_Unparsed : GameDataTemplateBase {
        public string StoryID;
        public string Requirement;
        public string QuestID;
        public string ItemID;
        public string ItemNameKey;
        /// <summary>
        /// Parsed with int.Parse whenever ItemID is set on the same row, so it must then hold an
        /// integer.
        /// </summary>
        public string ItemPrice;
        public string ItemPriceForNewbies;
        public string Reward;
        public string RewardDialogueID;

        public StoryInfo_Unparsed(string id) : base(id) { }
        public StoryInfo_Unparsed() { }

        public override void ValidateSelf() {
        }

        public override void ValidateReferences(Welrafen.MCMU.GD.GameData gameData) {
        }
    }
}
