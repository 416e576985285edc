/*
 * Builds an in-memory lookup of game configuration from a SerializableGameData snapshot. The
 * constructor turns most template arrays into dictionaries keyed by id or enum, regroups dialogue
 * templates into containers, unpacks the converting-offer JSON and parses A/B tests, then
 * validates the listed template collections against this instance. Callers query templates through
 * getters; most throw KeyNotFoundException on an unknown key, while a few return null. Player A/B
 * assignments arrive later through SetAllPlayerTests. Until that call GetGameSetting returns plain
 * template values, and after it one test can override the initial ruby count.
 */
using System;
using System.Collections.Generic;

using Weldavo.Core.Extensions;

using Welrafen.GameEvents.Puzzle.Logic;
using Welrafen.Helpers.JSON;

using GameEvents.Puzzle.Logic;

using Newtonsoft.Json;

using UnityEngine;

namespace Welrafen.MCMU.GD
{
    public class GameData
    {
        /// <summary>
        /// Keyed by each template's GameSettingId and read through GetGameSetting, which may
        /// replace one value with an A/B test config.
        /// </summary>
        private readonly Dictionary<GameSettingId, GameSettingTemplate> _gameSettingsTemplates;
        private readonly Dictionary<string, ItemTemplate> _itemTemplates;
        private readonly Dictionary<string, TrickTemplate> _trickTemplates;
        private readonly Dictionary<string, ShopOfferTemplate> _shopOfferTemplates;
        private readonly Dictionary<string, InAppProductTemplate> _inAppTemplates;
        private readonly Dictionary<string, OfferPackTemplate> _offerPackTemplates;
        /// <summary>
        /// Containers whose list position equals their container index, as built by
        /// DialogueDataToContiners; GetDialogue(int) relies on that.
        /// </summary>
        private readonly List<DialogueContainer> _dialogueContainers;
        /// <summary>
        /// Keyed by AfterLevelComplete, so IsRateAppLevel is a plain key lookup on the level index.
        /// </summary>
        private readonly Dictionary<int, RateAppTemplate> _rateAppTemplates;
        private readonly Dictionary<StartBoosterType, StartBoosterTemplate> _startBoostersTemplates;

        private readonly FortuneWheelElementTemplate[] _fortuneWheelTemplates;
        private readonly FortuneWheelScenarioTemplate[] _fortuneWheelScenariosTemplates;
        private readonly Dictionary<FortuneWheelSettingId, FortuneWheelSettingTemplate>
                        _fortuneWheelSettingTemplates;
        /// <summary>
        /// This and the config below both come from the first ConvertingOffersContainer entry, or
        /// are empty defaults when there is none.
        /// </summary>
        private readonly ConvertingOffer.ConvertingOfferTemplate[] _convertingOffersTemplates;
        private readonly ConvertingOffer.ConvertingOffersConfig _convertingOffersConfig;
        private readonly HouseChestRewardTemplate[] _houseChestRewardTemplates;
        private readonly Dictionary<string, BundleBankTemplate> _bundleBankTemplates;
        private readonly BundleBankScenariosTemplate[] _bundleBankScenarioTemplates;
        private readonly Dictionary<AirBalloonSettingId, AirBalloonSettingTemplate> _airBalloonSettingsTemplates;
        private readonly AirBalloonLevelTemplate[] _airBalloonLevelsTemplates;
        private readonly Match3HelpTemplate[] _match3HelpTemplates;
        private readonly ABTestsConfigContainer _abTests;
        private readonly PuzzleConfigContainer _puzzleConfigs;
        /// <summary>
        /// The player's A/B test assignments; null until SetAllPlayerTests is called, and while
        /// null the overrides in GetGameSetting are skipped.
        /// </summary>
        List<PlayersAbTest> allPlayerTests;
        /// <summary>
        /// Stores the given list as is, so later changes to that list are seen by GetGameSetting.
        /// </summary>
        public void SetAllPlayerTests (List<PlayersAbTest> tests)
        {
            allPlayerTests = tests;
        }
        private readonly Dictionary<string, string> _adsSettings;
        private readonly Dictionary<CrossPromoSettingsId, string> _crossPromoSettings;
        private readonly SelfOrderableEventChainEntry[] _selfOrderableEventChainEntries;

        private readonly List<UnfoldedBundleBankTemplate> _unfoldedBundleBankTemplates;
        private readonly List<FoldedBundleBankTemplate> _foldedBundleBankTemplates;

        /// <summary>
        /// Separate lists for the _WithSub variants, returned only through the _WithSub getters.
        /// </summary>
        private readonly List<UnfoldedBundleBankTemplate> _unfoldedBundleBankTemplates_withSub;
        private readonly List<FoldedBundleBankTemplate> _foldedBundleBankTemplates_withSub;

        /// <summary>
        /// Returned by the mode-based getters for any mode other than "default".
        /// </summary>
        private readonly List<UnfoldedBundleBankTemplate> _unfoldedBundleBankTemplatesExpeditions;
        private readonly List<FoldedBundleBankTemplate> _foldedBundleBankTemplatesExpeditions;

        /// <summary>
        /// Fields are filled first and ValidateGameData runs last, because each template's
        /// ValidateReferences receives this instance and may look up other collections that must
        /// already be set.
        /// </summary>
        public GameData(SerializableGameData serializableGameData)
        {
            _gameSettingsTemplates = serializableGameData.GameSettingsTemplates
                                                         .ToDictionary(i => i.GameSettingId, i => i);
            _itemTemplates = serializableGameData.ItemTemplates.ToDictionary(i => i.Id, i => i);
            _trickTemplates = serializableGameData.TrickTemplates.ToDictionary(i => i.Id, i => i);
            _shopOfferTemplates = serializableGameData.ShopOfferTemplates.ToDictionary(i => i.Id, i => i);
            _inAppTemplates = serializableGameData.InAppProductTemplates.ToDictionary(i => i.Id, i => i);
            // Offer packs, cross-promo settings and self-orderable chain entries may be absent in
            // the data and become empty; the other arrays are used without a null check.
            _offerPackTemplates = (serializableGameData.OfferPackTemplates ?? new OfferPackTemplate[0]).ToDictionary(i => i.Id, i => i);
            _rateAppTemplates = serializableGameData.RateAppTemplates
                                                    .ToDictionary(template => template.AfterLevelComplete,
                                                                  template => template);
            _dialogueContainers = DialogueDataToContiners(serializableGameData.DialogueTemplates);
            _startBoostersTemplates = serializableGameData.StartBoostersTemplates.ToDictionary(i => i.BoosterId, i => i);
            _fortuneWheelTemplates = serializableGameData.FortuneWheelTemplates;
            _fortuneWheelScenariosTemplates = serializableGameData.FortuneWheelScenariosTemplates;
            _fortuneWheelSettingTemplates = serializableGameData.FortuneWheelSettings
                                                                .ToDictionary(template => template.Id,
                                                                              template => template);
            _bundleBankTemplates = serializableGameData.BundleBankTemplates.ToDictionary(i => i.Id, i => i);

            _bundleBankScenarioTemplates = serializableGameData.BundleBankScenarioTemplates;

            // Converting offers arrive as JSON text inside a container array, and only element 0
            // is read.
            if (serializableGameData.ConvertingOffersContainer == null || serializableGameData.ConvertingOffersContainer.Length == 0)
            {
                // With no container, a default config and an empty offer array are used.
                _convertingOffersConfig = new ConvertingOffer.ConvertingOffersConfig();
                _convertingOffersTemplates = new ConvertingOffer.ConvertingOfferTemplate[0];
            }
            else
            {
                // Deserializes the entry's JSON text into one object that holds both the shared
                // config and the offer templates.
                var convertingOffersContainerEntry = JsonHelper.Deserialize<ConvertingOffer.ConvertingOffersContainerEntry>(serializableGameData.ConvertingOffersContainer[0].entry);
                _convertingOffersConfig = convertingOffersContainerEntry.Config;
                _convertingOffersTemplates = convertingOffersContainerEntry.ConvertingOfferTemplates;
            }

            _houseChestRewardTemplates = serializableGameData.HouseChestRewardTemplates;

            _airBalloonSettingsTemplates = serializableGameData.AirBalloonSettingsTemplates
                                                               .ToDictionary(i => i.AirBalloonSettingId, i => i);
            _airBalloonLevelsTemplates = serializableGameData.AirBalloonLevelsTemplates;
            _match3HelpTemplates = serializableGameData.Match3HelpTemplates;
            // Tests are parsed into configs here; which entry the player got comes later through
            // SetAllPlayerTests.
            _abTests = ABTestsConfigContainer.Parse(serializableGameData.ABTests);
            _puzzleConfigs = new PuzzleConfigContainer(serializableGameData.PuzzlesTemplates);

            _adsSettings = serializableGameData.AdsSettings.ToDictionary(i => i.Id, i => i.Value);
            _crossPromoSettings = (serializableGameData.CrossPromoSettings ?? new CrossPromoSettingsTemplates[0]).ToDictionary(i => i.CrossPromoSettingsId, i => i.Value);
            _selfOrderableEventChainEntries = serializableGameData.SelfOrderableEventChainEntries ?? new SelfOrderableEventChainEntry[0];
            _unfoldedBundleBankTemplates = serializableGameData.UnfoldedBundleBankTemplates.ToList();
            _foldedBundleBankTemplates = serializableGameData.FoldedBundleBankTemplates.ToList();

            _unfoldedBundleBankTemplates_withSub = serializableGameData.UnfoldedBundleBankTemplates_WithSub.ToList();
            _foldedBundleBankTemplates_withSub = serializableGameData.FoldedBundleBankTemplates_WithSub.ToList();

            _unfoldedBundleBankTemplatesExpeditions = serializableGameData.ExpeditionsUnfoldedBundleBankTemplates.ToList();
            _foldedBundleBankTemplatesExpeditions = serializableGameData.ExpeditionsFoldedBundleBankTemplates.ToList();

            ValidateGameData();
        }

        /// <summary>
        /// Returns the stored array itself, as received from the serialized data.
        /// </summary>
        public FortuneWheelElementTemplate[] FortuneWheelTemplates
        {
            get { return _fortuneWheelTemplates; }
        }

        public FortuneWheelScenarioTemplate[] FortuneWheelScenariosTemplates
        {
            get { return _fortuneWheelScenariosTemplates; }
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException without the
        /// custom message the other getters add.
        /// </summary>
        public BundleBankTemplate BundleBankTemplates(string id)
        {
            return _bundleBankTemplates[id];
        }

        public BundleBankScenariosTemplate[] BundleBankScenarioTemplates
        {
            get { return _bundleBankScenarioTemplates; }
        }

        /// <summary>
        /// Returns the internal dictionary itself, so callers can change GameData's contents
        /// through it.
        /// </summary>
        public Dictionary<string, BundleBankTemplate> BundleBankTemplates()
        {
            return _bundleBankTemplates;
        }

        /// <summary>
        /// Runs ValidateSelf and ValidateReferences on each template of these eleven collections;
        /// fortune wheel, bundle bank, dialogue, rate app, ads and cross-promo data are not
        /// validated here.
        /// </summary>
        private void ValidateGameData()
        {
            ValidateCollection(_gameSettingsTemplates.Values.ToList());
            ValidateCollection(_itemTemplates.Values.ToList());
            ValidateCollection(_trickTemplates.Values.ToList());
            ValidateCollection(_shopOfferTemplates.Values.ToList());
            ValidateCollection(_inAppTemplates.Values.ToList());
            ValidateCollection(_offerPackTemplates.Values.ToList());
            ValidateCollection(_startBoostersTemplates.Values.ToList());
            ValidateCollection(_houseChestRewardTemplates.ToList());
            ValidateCollection(_airBalloonSettingsTemplates.Values.ToList());
            ValidateCollection(_airBalloonLevelsTemplates.ToList());
            ValidateCollection(_match3HelpTemplates.ToList());
        }

        /// <summary>
        /// Builds containers in two passes that share one running containerIndex, so each
        /// container's index equals its position in the returned list. The level pass takes
        /// templates with AfterLevelComplete of zero or more, groups them by level and then by
        /// World, and makes one container per group with an empty Id. The id pass groups templates
        /// with a non-empty Id and makes one container per Id with world and level set to -1. A
        /// template with both a level and an Id lands in two containers.
        /// </summary>
        public List<DialogueContainer> DialogueDataToContiners(DialogueTemplate[] data)
        {
            //GROUP BY LEVELS ------------------
            List<KeyValuePair<int, IEnumerable<DialogueTemplate>>> levelsData = data.Where((template, i) => template.AfterLevelComplete >= 0).GroupBy(template => template.AfterLevelComplete).ToList();
            var containers = new List<DialogueContainer>();
            int containerIndex = 0;
            for (var i = 0; i < levelsData.Count; i++)
            {
                KeyValuePair<int, IEnumerable<DialogueTemplate>> levelPair = levelsData[i];

                List<KeyValuePair<int, IEnumerable<DialogueTemplate>>> levelDatasByWorld = levelPair.Value.ToList().GroupBy(template => template.World).ToList();
                foreach (var levelDataByWorld in levelDatasByWorld)
                {
                    List<DialogueTemplate> dialogueTemplates = levelDataByWorld.Value.ToList();
                    // World is one-based in the data, so World 2 gives worldIndex 1; every
                    // template in this group shares the same World, so the first one stands for
                    // all.
                    int worldIndex = dialogueTemplates[0].World - 1;
                    var sequenceData = new List<IDialogueTemplate>(dialogueTemplates);
                    // Example: templates A (level 3, World 1), B (level 3, World 2) and C (level
                    // 3, World 1, Id "x") give a level-3 container for World 1 holding A and C and
                    // one for World 2 holding B, and the id pass later adds container "x" holding
                    // C.
                    containers.Add(new DialogueContainer(string.Empty, containerIndex, worldIndex, levelPair.Key, sequenceData));
                    containerIndex++;
                }
            }
            //GROUP BY LEVELS ------------------

            //GROUP BY DIALOGUE ID
            List<KeyValuePair<string, IEnumerable<DialogueTemplate>>> idsData = data.Where((template, i) => !string.IsNullOrEmpty(template.Id)).GroupBy(template => template.Id).ToList();
            for (var i = 0; i < idsData.Count; i++)
            {
                KeyValuePair<string, IEnumerable<DialogueTemplate>> idPair = idsData[i];
                var sequenceData = new List<IDialogueTemplate>(idPair.Value);
                // Level and world of -1 keep id containers out of GetDialogues for any level of
                // zero or more.
                containers.Add(new DialogueContainer(idPair.Key, containerIndex, -1, -1, sequenceData));
                containerIndex++;
            }

            return containers;
        }

        public List<DialogueContainer> GetDialogues(int levelIndex)
        {
            // Returns every container for that level, one per world, or an empty list when there
            // are none.
            return _dialogueContainers.FindAll(dialogueContainer => dialogueContainer.AfterLevelComplete == levelIndex);
        }

        public DialogueContainer GetDialogue(string id)
        {
            // Level containers carry string.Empty as Id, so a non-empty id only matches containers
            // from the id pass; the first match wins, and null comes back when nothing matches.
            return _dialogueContainers.Find(container => container.Id.Equals(id));
        }

        public DialogueContainer GetDialogue(int dialogueIndex)
        {
            // Indexes the list directly, which matches the container index because containers were
            // appended in index order; an index outside the list throws
            // ArgumentOutOfRangeException.
            return _dialogueContainers[dialogueIndex];
        }

        public bool IsRateAppLevel(int levelIndex)
        {
            int key = levelIndex;
            return _rateAppTemplates.ContainsKey(key);
        }

        public string GetGameSetting(GameSettingId type)
        {
            GameSettingTemplate template;
            if (!_gameSettingsTemplates.TryGetValue(type, out template))
            {
                throw new KeyNotFoundException("GameSettingsTemplate doesn't have key: " + type);
            }

            // Without player tests no override is possible, so the template value is returned as
            // is.
            if (allPlayerTests == null)
                return template.Value;

            // The test config is looked up for every setting type, but only InitialRubyCount is
            // replaced by it; when the player has no assignment for this test, conf1 is null and
            // the template value stands.
            RubyDecABTestConfig conf1 = (RubyDecABTestConfig)GetABTestConfig("Crystals_dec_2018");
            if (conf1 != null && type == GameSettingId.InitialRubyCount)
                return conf1.initialRubyCount;

            return template.Value;
        }

        public ItemTemplate GetItemTemplate(string id)
        {
            ItemTemplate result;
            if (!_itemTemplates.TryGetValue(id, out result))
            {
                throw new KeyNotFoundException("No itemTemplate with id: " + id);
            }
            return result;
        }

        public TrickTemplate GetTrickTemplate(string id)
        {
            TrickTemplate result;
            if (!_trickTemplates.TryGetValue(id, out result))
            {
                throw new KeyNotFoundException("No trickTemplate with id: " + id);
            }
            return result;
        }

        /// <summary>
        /// An unknown trick id throws through GetTrickTemplate.
        /// </summary>
        public string GetTrickItemId(string trickId)
        {
            return GetTrickTemplate(trickId).ItemId;
        }

        public ShopOfferTemplate GetShopOfferTemplate(string id)
        {
            ShopOfferTemplate result;

            if (!_shopOfferTemplates.TryGetValue(id, out result))
            {
                throw new KeyNotFoundException("No ShopOfferTemplate with id: " + id);
            }

            return result;
        }

        /// <summary>
        /// Lets callers check for a pack before GetOfferPackTemplate, which throws on a missing id.
        /// </summary>
        public bool HasOfferPackTemplate(string id)
        {
            return _offerPackTemplates.ContainsKey(id);
        }

        public OfferPackTemplate GetOfferPackTemplate(string id)
        {
            OfferPackTemplate result;
            if (!_offerPackTemplates.TryGetValue(id, out result))
            {
                throw new KeyNotFoundException("No OfferPackTemplate with id: " + id);
            }
            return result;
        }

        public InAppProductTemplate GetInAppProductTemplate(string id)
        {
            InAppProductTemplate result;
            if (!_inAppTemplates.TryGetValue(id, out result))
            {
                throw new KeyNotFoundException("No InAppProductTemplate with id: " + id);
            }
            return result;
        }

        /// <summary>
        /// Searches the values one by one by store product id rather than by template id; if
        /// several match, the first found is returned.
        /// </summary>
        public InAppProductTemplate GetInAppProductTemplateByProductId(string productId)
        {
            InAppProductTemplate result = _inAppTemplates.Values.FirstOrDefault(t => t.AppPID == productId);
            if (result == null)
            {
                throw new KeyNotFoundException("No InAppProductTemplate with product id: " + productId);
            }
            return result;
        }

        /// <summary>
        /// Unlike the other getters, a missing booster is logged as an error and gives null, so
        /// callers must check the result.
        /// </summary>
        public StartBoosterTemplate GetBoosterTemplate(StartBoosterType id)
        {
            StartBoosterTemplate result;
            if (!_startBoostersTemplates.TryGetValue(id, out result))
            {
                Debug.LogError("No StartBoosterTemplate with id: " + id);
                return null;
            }
            return result;
        }

        /// <summary>
        /// ValidateReferences gets this GameData, so a template can check its ids against the other
        /// collections.
        /// </summary>
        private void ValidateCollection<T>(List<T> list) where T : GameDataTemplateBase
        {
            foreach (T i in list)
            {
                i.ValidateSelf();
                i.ValidateReferences(this);
            }
        }

        public bool ItemExists(string itemId)
        {
            return _itemTemplates.ContainsKey(itemId);
        }

        public bool ShopOfferExists(string id)
        {
            return _shopOfferTemplates.ContainsKey(id);
        }

        public bool InAppProductExists(string templateId)
        {
            return _inAppTemplates.ContainsKey(templateId);
        }

        public List<ShopOfferTemplate> GetAllShopOffers()
        {
            return _shopOfferTemplates.Values.ToList();
        }

        public List<InAppProductTemplate> GetAllInappProductTemplates()
        {
            return _inAppTemplates.Values.ToList();
        }

        /// <summary>
        /// Filters all in-app templates by Type and gives an empty list when none match.
        /// </summary>
        public List<InAppProductTemplate> GetInappProductTemplatesByType(InAppType type)
        {
            return _inAppTemplates.Values.Where(i => i.Type == type).ToList();
        }

        public List<StartBoosterTemplate> GetAllBoosterTemplates()
        {
            return _startBoostersTemplates.Values.ToList();
        }

        /// <summary>
        /// Returns the parsed tests list itself.
        /// </summary>
        public List<ABTestConfig> GetAllABTests()
        {
            return (_abTests.tests);
        }

        public ABTestEntry GetABTestEntry(string testID, string entryID)
        {
            return _abTests.tests.FirstOrDefault(a => a.testID == testID).GetEntryByID(entryID);
        }

        public List<ConvertingOffer.ConvertingOfferTemplate> GetAllConvertingOfferTemplates()
        {
            return _convertingOffersTemplates.ToList();
        }

        public ConvertingOffer.ConvertingOffersConfig GetConvertingOffersConfig()
        {
            return _convertingOffersConfig;
        }

        public List<Reward> GetRewardForHouse(int worldIndex, int buildingIndex)
        {
            // Template numbers are one-based while the arguments are zero-based: worldIndex 0 and
            // buildingIndex 2 match WorldNum 1 and BuildingNum 3.
            var template = _houseChestRewardTemplates.FirstOrDefault(a => a.WorldNum == worldIndex + 1 && a.BuildingNum == buildingIndex + 1);
            // When no template matches, the first template's rewards are used, so the array needs
            // at least one entry.
            if (template == null) template = _houseChestRewardTemplates[0];
            return template.Rewards;
        }

        /// <summary>
        /// Setting values are kept as strings; turning them into numbers or flags is left to
        /// callers.
        /// </summary>
        public string GetAirBalloonSetting(AirBalloonSettingId type)
        {
            AirBalloonSettingTemplate template;
            if (!_airBalloonSettingsTemplates.TryGetValue(type, out template))
            {
                throw new KeyNotFoundException("AirBalloonSettingsTemplate doesn't have key: " + type);
            }
            return template.Value;
        }

        public AirBalloonLevelTemplate[] GetAirBalloonLevels()
        {
            return _airBalloonLevelsTemplates;
        }

        public string GetFortuneWheelSetting(FortuneWheelSettingId type)
        {
            FortuneWheelSettingTemplate template;
            if (!_fortuneWheelSettingTemplates.TryGetValue(type, out template))
            {
                throw new KeyNotFoundException("FortuneWheelSettingTemplate doesn't have key: " + type);
            }
            return template.Value;
        }

        public List<Match3HelpTemplate> GetMatch3HelpTemplates()
        {
            return _match3HelpTemplates.ToList();
        }

        /// <summary>
        /// Takes the player's assignment for testID and prefers entryIDAfterTestFinish when it is
        /// set, so a finished test keeps the entry chosen at its end; otherwise the assigned
        /// entryID is used. For example, entryID "B" with entryIDAfterTestFinish "A" reads entry
        /// "A". Returns null when the player has no assignment for the test.
        /// </summary>
        private IABTestConfig GetABTestConfig(string testID)
        {
            PlayersAbTest test = allPlayerTests.FirstOrDefault(t => t.testID == testID);
            if (test == null)
                return null;

            string id = string.IsNullOrEmpty(test.entryIDAfterTestFinish) ? test.entryID : test.entryIDAfterTestFinish;


            return (IABTestConfig)GetABTestEntry(test.testID, id).config;
        }

        /// <summary>
        /// A missing key gives null rather than an exception, as in GetCrossPromoSetting.
        /// </summary>
        public string GetAdsSetting(string key)
        {
            string result;
            if (_adsSettings.TryGetValue(key, out result))
            {
                return result;
            }

            return null;
        }

        public string GetCrossPromoSetting(CrossPromoSettingsId id)
        {
            string result;
            if (_crossPromoSettings.TryGetValue(id, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Empty when the data had none, so never null.
        /// </summary>
        public SelfOrderableEventChainEntry[] SelfOrderableEventChainEntries
        {
            get { return _selfOrderableEventChainEntries; }
        }

        /// <summary>
        /// Only the exact string "default" picks the default list; any other value, null included,
        /// picks the expedition list. The internal list is returned, so changes made by callers
        /// show up in later calls.
        /// </summary>
        public List<UnfoldedBundleBankTemplate> GetUnfoldedBundleBankTemplates (string mode)
        {
            if(mode == "default")
                return _unfoldedBundleBankTemplates;

            return _unfoldedBundleBankTemplatesExpeditions;
        }

        public List<FoldedBundleBankTemplate> GetFoldedBundleBankTemplates (string mode)
        {
            if(mode == "default")
                return _foldedBundleBankTemplates;
            
            return _foldedBundleBankTemplatesExpeditions;
        }

        /// <summary>
        /// Returns the internal list itself; changes made by callers show up in later calls.
        /// </summary>
        public List<UnfoldedBundleBankTemplate> GetUnfoldedBundleBankTemplates_WithSub()
        {
            return _unfoldedBundleBankTemplates_withSub;
        }

        public List<FoldedBundleBankTemplate> GetFoldedBundleBankTemplates_WithSub()
        {
            return _foldedBundleBankTemplates_withSub;
        }
    }
}
