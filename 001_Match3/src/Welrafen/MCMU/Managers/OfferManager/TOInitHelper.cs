/*
 * Builds tournament offer configuration in code. GetConfigs returns five TournamentConfig objects,
 * four for single chip colors and one for bonuses. Each is assembled by GetConfig from helper
 * methods that supply requirements, per-bonus scores, one league and that league's reward tiers.
 * Reward place ranges come from GetPlacesByRewardType, which has separate test and live tables;
 * GetConfigs passes isTest as false for all five. No state is shared: every call builds fresh
 * lists and objects.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using GameEvents.TournamentsGD;
using LoadableContent.TournamentsGD;
using Match3;
using Utils;

namespace Welrafen.MCMU.Managers.OfferManager
{
    public static class TOInitHelper
    {
        public static EntryTO[] GetEntries()
        {
            var entries = new List<EntryTO>();

            return entries.ToArray();
        }

        private static EntryTO GetEntry(string campaignId, string templateId, DateTime start, DateTime end, TimeSpan duration)
        {
            var entry = new EntryTO
            {
                _campaignId = campaignId,
                _templateId = templateId,
                _active = true,
                _distribution = "fixed",
                _duration = (int)duration.TotalSeconds,
                _from = TimeMachine.TotalUnixSeconds(start),
                _till = TimeMachine.TotalUnixSeconds(end),
                _type = "tournament_offer",
                _version = 1
            };
            return entry;
        }

        /// <summary>
        /// Four configs are Color tournaments (blue, yellow, green, orange), and the last is a
        /// Bonuses tournament whose color is NONE.
        /// </summary>
        public static TournamentConfig[] GetConfigs()
        {
            var configs = new List<TournamentConfig>()
            {
                GetConfig("TO_Template_Blue", TournamentTypes.Color, Match3.ChipColor.BLUE, false),
                GetConfig("TO_Template_Yellow", TournamentTypes.Color, Match3.ChipColor.YELLOW, false),
                GetConfig("TO_Template_Green", TournamentTypes.Color, Match3.ChipColor.GREEN, false),
                GetConfig("TO_Template_Orange", TournamentTypes.Color, Match3.ChipColor.ORANGE, false),
                GetConfig("TO_Template_Bonuses", TournamentTypes.Bonuses, Match3.ChipColor.NONE, false),
            };
            return configs.ToArray();
        }

        /// <summary>
        /// Bonuses configs keep an initial reward score of 2 and the base dialogue id. Color
        /// configs raise the score to 5 and append the lower-cased color, so BLUE gives
        /// "offers.tournaments.initial_blue".
        /// </summary>
        private static TournamentConfig GetConfig(string id, TournamentTypes tournamentType, Match3.ChipColor color, bool isTest)
        {
            var initialDialogueId = "offers.tournaments.initial";
            int initRewardScore = 2;
            if (tournamentType == TournamentTypes.Color)
            {
                initRewardScore = 5;
                initialDialogueId = initialDialogueId + "_" + color.ToString().ToLower();
            }

            return new TournamentConfig(id)
            {
                Triggers = new List<OfferTriggerType>{OfferTriggerType.OnTownEnter},

                _bonus = TOBonusType.ANY,
                _color = color,
                _initRewardScore = initRewardScore,
                _restartIfActive = false,
                _tournamentType = tournamentType,
                _withLeagues = false,

                _leagues = GetLeagues(isTest),
                _requirements = GetRequirements(),
                _scoreByBonusType = GetScoreByBonusType(),
                _initialDialogueId = initialDialogueId
            };
        }

        /// <summary>
        /// The same two requirement entries apply to every config built here.
        /// </summary>
        private static List<string> GetRequirements()
        {
            var requirements = new List<string>
            {
                $"CompletedLevelsCountRequirement:value=21",
                $"MinAvailableLevelsRequirement:value=25",
            };
            return requirements;
        }

        /// <summary>
        /// These are the multipliers that TOHelper.GetScoreMultiplierByBonusType reads. A created
        /// bomb scores 2, a cross 3 and a blast 4, and any type missing from this list would score
        /// 1.
        /// </summary>
        private static List<TOScoreByBonusType> GetScoreByBonusType()
        {
            var scoreByBonusTypes = new List<TOScoreByBonusType>
            {
                new TOScoreByBonusType {bonus = BonusType.BOMB, score = 2},
                new TOScoreByBonusType {bonus = BonusType.CROSS, score = 3},
                new TOScoreByBonusType {bonus = BonusType.BLAST, score = 4}
            };

            return scoreByBonusTypes;
        }

        /// <summary>
        /// Builds exactly one league, uid 0, with promote and demote places at 0, matching
        /// _withLeagues being false in GetConfig.
        /// </summary>
        private static List<TournamentLeagueParams> GetLeagues(bool isTest)
        {
            var leaguesParamsList = new List<TournamentLeagueParams>();

            var leagueParams0 = new TournamentLeagueParams
            {
                _uid = 0,
                _demoteFromPlace = 0,
                _promoteFromPlace = 0,
                _rewards = GetTournamentRewards(isTest)
            };
            leaguesParamsList.Add(leagueParams0);

            return leaguesParamsList;
        }

        /// <summary>
        /// Adds six reward tiers in order: gold, silver, bronze, standard, initial and gift. Each
        /// tier's place range comes from GetPlacesByRewardType, which is called twice per tier,
        /// once for Key (first place) and once for Value (last place). The item lists are copied
        /// into the config as written.
        /// </summary>
        private static List<TournamentReward> GetTournamentRewards(bool isTest)
        {
            var tournamentRewards = new List<TournamentReward>();

            //gold
            var tournamentRewardGold = new TournamentReward();
            tournamentRewardGold._id = TournamentRewardTypes.Gold;
            tournamentRewardGold._placeFrom = GetPlacesByRewardType(TournamentRewardTypes.Gold, isTest).Key;
            tournamentRewardGold._placeTo = GetPlacesByRewardType(TournamentRewardTypes.Gold, isTest).Value;
            tournamentRewardGold._rewards = new List<string>
            {
                "item=bombAndCross=3",
                "item=rainbow=2",
                "item=rainbowAndBlast=2",
                "item=trickHummer=2",
                "infiniteLives=0=7200"
            };
            tournamentRewards.Add(tournamentRewardGold);

            //silver
            var tournamentRewardSilver = new TournamentReward();
            tournamentRewardSilver._id = TournamentRewardTypes.Silver;
            tournamentRewardSilver._placeFrom = GetPlacesByRewardType(TournamentRewardTypes.Silver, isTest).Key;
            tournamentRewardSilver._placeTo = GetPlacesByRewardType(TournamentRewardTypes.Silver, isTest).Value;
            tournamentRewardSilver._rewards = new List<string>
            {
                "item=bombAndCross=2",
                "item=rainbow=1",
                "item=rainbowAndBlast=1",
                "infiniteLives=0=3600"
            };
            tournamentRewards.Add(tournamentRewardSilver);

            //bronze
            var tournamentRewardBronze = new TournamentReward();
            tournamentRewardBronze._id = TournamentRewardTypes.Bronze;
            tournamentRewardBronze._placeFrom = GetPlacesByRewardType(TournamentRewardTypes.Bronze, isTest).Key;
            tournamentRewardBronze._placeTo = GetPlacesByRewardType(TournamentRewardTypes.Bronze, isTest).Value;
            tournamentRewardBronze._rewards = new List<string>
            {
                "item=bombAndCross=1",
                "item=rainbow=1",
                "infiniteLives=0=1800"
            };
            tournamentRewards.Add(tournamentRewardBronze);

            //standart
            var tournamentRewardStandart = new TournamentReward();
            tournamentRewardStandart._id = TournamentRewardTypes.Standard;
            tournamentRewardStandart._placeFrom = GetPlacesByRewardType(TournamentRewardTypes.Standard, isTest).Key;
            tournamentRewardStandart._placeTo = GetPlacesByRewardType(TournamentRewardTypes.Standard, isTest).Value;
            tournamentRewardStandart._rewards = new List<string>
            {
                "item=bombAndCross=1"
            };
            tournamentRewards.Add(tournamentRewardStandart);

            //initial
            var tournamentRewardInitial = new TournamentReward();
            tournamentRewardInitial._id = TournamentRewardTypes.Initial;
            tournamentRewardInitial._placeFrom = GetPlacesByRewardType(TournamentRewardTypes.Initial, isTest).Key;
            tournamentRewardInitial._placeTo = GetPlacesByRewardType(TournamentRewardTypes.Initial, isTest).Value;
            tournamentRewardInitial._rewards = new List<string>
            {
                "infiniteLives=0=1800"
            };
            tournamentRewards.Add(tournamentRewardInitial);

            //gift
            var tournamentRewardGift = new TournamentReward();
            tournamentRewardGift._id = TournamentRewardTypes.Gift;
            tournamentRewardGift._placeFrom = GetPlacesByRewardType(TournamentRewardTypes.Gift, isTest).Key;
            tournamentRewardGift._placeTo = GetPlacesByRewardType(TournamentRewardTypes.Gift, isTest).Value;
            tournamentRewardGift._rewards = new List<string>
            {
                "infiniteLives=0=1800"
            };
            tournamentRewards.Add(tournamentRewardGift);

            return tournamentRewards;
        }

        /// <summary>
        /// Returns an inclusive place range as Key to Value. The live table is gold 1–1, silver
        /// 2–2, bronze 3–3, standard 4–10 and gift 11–50. The test table differs only for standard
        /// (4–5) and gift (6–10). Both tables are contiguous from place 1 with no overlap. A type
        /// not matched below, and Initial, yields -1 to -1.
        /// </summary>
        private static KeyValuePair<int, int> GetPlacesByRewardType(TournamentRewardTypes type, bool isTest)
        {
            var kvp = new KeyValuePair<int, int>(-1, -1);
            if (type == TournamentRewardTypes.Gold)
            {
                if (isTest)
                {
                    kvp = new KeyValuePair<int, int>(1, 1);
                }
                else
                {
                    kvp = new KeyValuePair<int, int>(1, 1);
                }
            }

            if (type == TournamentRewardTypes.Silver)
            {
                if (isTest)
                {
                    kvp = new KeyValuePair<int, int>(2, 2);
                }
                else
                {
                    kvp = new KeyValuePair<int, int>(2, 2);
                }
            }

            if (type == TournamentRewardTypes.Bronze)
            {
                if (isTest)
                {
                    kvp = new KeyValuePair<int, int>(3, 3);
                }
                else
                {
                    kvp = new KeyValuePair<int, int>(3, 3);
                }
            }

            if (type == TournamentRewardTypes.Standard)
            {
                if (isTest)
                {
                    kvp = new KeyValuePair<int, int>(4, 5);
                }
                else
                {
                    kvp = new KeyValuePair<int, int>(4, 10);
                }
            }

            if (type == TournamentRewardTypes.Gift)
            {
                if (isTest)
                {
                    kvp = new KeyValuePair<int, int>(6, 10);
                }
                else
                {
                    kvp = new KeyValuePair<int, int>(11, 50);
                }
            }

            // Initial gets -1 to -1 whatever isTest is, the same as the starting default.
            if (type == TournamentRewardTypes.Initial)
            {
                kvp = new KeyValuePair<int, int>(-1, -1);
            }

            return kvp;
        }
    }
}
