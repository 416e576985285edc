/*
 * Turns a flat table of story rows into nested story configs. Columns are read as a running
 * cursor: a non-empty StoryID opens a story, QuestID opens a quest, ItemID adds an item to the
 * open quest, and the other columns attach to the open story. For example, rows (S1, Q1, item A),
 * (-, -, item B), (-, Q2, item C), (S2, ...) give S1 with Q1{A, B} and Q2{C}.
 */
using System.Collections.Generic;

using Welrafen.MCMU.GD;
using UnityEngine;

namespace Offers {
    public class StoryConfigContainer {
        public List<StoryConfig> stories;

        /// <summary>
        /// Row order carries the structure, so the array must be in table order; a null array
        /// throws when the loop starts.
        /// </summary>
        public static StoryConfigContainer Parse(Stories.Internal.StoryInfo_Unparsed[] data) {
            var result = new StoryConfigContainer();

            result.stories = new List<StoryConfig>();
            // An open story or quest is only added to the result when the next one of its kind
            // opens or the rows end, so both are kept here between rows.
            StoryConfig curStory = null;
            StoryConfig.Quest curQuest = null;

            foreach (Stories.Internal.StoryInfo_Unparsed row in data) {
                // A new story first closes the open quest into the previous story, so quests never
                // cross into the next story.
                if (!string.IsNullOrEmpty(row.StoryID)) {
                    if (curStory != null) {
                        if (curQuest != null) {
                            curStory.quests.Add(curQuest);
                            curQuest = null;
                        }
                        result.stories.Add(curStory);
                    }

                    curStory = new StoryConfig();
                    curStory.id = row.StoryID;
                }

                // Each requirement row appends another requirement, so one story can list several
                // across rows.
                if (!string.IsNullOrEmpty(row.Requirement)) {
                    if (curStory != null) {
                        var parsed = GameDataDeserializeHelper.DeserializeGDRequirement(row.Requirement);
                        curStory.requierements.Add(parsed);
                    }
                    else {
                        Debug.LogError("Can't add requirement: curStory == null");
                    }
                }

                // Both checks run on the same row, so one row can open a story and its first quest
                // and also add its first item.
                if (!string.IsNullOrEmpty(row.QuestID)) {
                    if (curQuest != null) {
                        if (curStory != null) {
                            curStory.quests.Add(curQuest);
                        }
                        else {
                            Debug.LogError("Can't add quest: curStory == null");
                        }
                    }

                    curQuest = new StoryConfig.Quest();
                    curQuest.id = row.QuestID;
                }

                // Items are added only to the open quest; a row with an item but no quest yet is
                // logged and dropped.
                if (!string.IsNullOrEmpty(row.ItemID)) {
                    if (curQuest != null) {
                        var item = new StoryConfig.Item();
                        item.id = row.ItemID;
                        item.nameKey = row.ItemNameKey;
                        // int.Parse throws on an empty or non-numeric price, so an item row
                        // without ItemPrice stops the whole parse.
                        item.price = int.Parse(row.ItemPrice);
                        if (!string.IsNullOrEmpty(row.ItemPriceForNewbies)) {
                            item.priceForNewbies = int.Parse(row.ItemPriceForNewbies);
                        }
                        curQuest.items.Add(item);
                    }
                    else {
                        Debug.LogError("Can't add item: curQuest == null");
                    }
                }

                if (!string.IsNullOrEmpty(row.Reward)) {
                    if (curStory != null) {
                        // Assignment, not append: a later Reward row in the same story replaces
                        // the earlier list.
                        curStory.rewards = GameDataDeserializeHelper.DeserializeToListReward(row.Reward);

                    }
                    else {
                        Debug.LogError("Can't set reward: curStory == null");
                    }
                }

                if (!string.IsNullOrEmpty(row.RewardDialogueID)) {
                    if (curStory != null) {
                        curStory.rewardDialogueID = row.RewardDialogueID;
                    }
                    else {
                        Debug.LogError("Can't set rewardDialogueID: curStory == null");
                    }
                }
            }

            // The last story and its open quest have no following StoryID to close them, so they
            // are flushed here; with no story rows the result is an empty list.
            if (curStory != null) {
                if (curQuest != null) {
                    curStory.quests.Add(curQuest);
                }
                result.stories.Add(curStory);
            }

            return result;
        }
    }
}
