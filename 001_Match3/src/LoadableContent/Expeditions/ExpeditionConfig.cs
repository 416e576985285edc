/*
 * Tunable expedition settings with their defaults: the energy cap, recharge time and ruby rate
 * read by ExpeditionModel, bank offers and starting resources. The four config properties are
 * filled later from assets that the model loads.
 */
using Expeditions.Tutorial;
using Expeditions.Narrative.Quests;
using LoadableContent.Core;
using System.Collections.Generic;
using Expeditions.Narrative;
using LoadableContent.Expeditions.Resources;
using LoadableContent.Expeditions.UI.EnergyBank;

namespace LoadableContent.Expeditions
{
    public class ExpeditionConfig : LCConfig
    {
        public const int INITIAL_STARS_COUNT = 1;
        public TutorialConfig TutorialConfig { get; set; }
        public QuestConfig QuestConfig { get; set; }
        public NPCConfig NPCConfig { get; set; }
        public DialogueConfig DialogueConfig { get; set; }
        public bool Tutorial = true;
        /// <summary>
        /// ExpeditionModel reads this and EnergyMax through delegates on each use, so changes take
        /// effect without rebinding the energy value.
        /// </summary>
        public int EnergyRechargeTimeInSeconds = 30;
        public int EnergyMax = 200;
        /// <summary>
        /// Energy restored per ruby. With the defaults, refilling 50 missing energy costs ceil(50 /
        /// 17) = 3 rubies.
        /// </summary>
        public int EnergyPerRuby = 17;
        public float DefaultZoom = 2.530253f;

        public List<ResourceValue> InitialResources = new List<ResourceValue>();
        public List<EnergyBankElementModel> EnergyBank = new List<EnergyBankElementModel> { new EnergyBankElementModel(100, 5), new EnergyBankElementModel(250, 10), new EnergyBankElementModel(500, 15) };
        public List<DynamiteBankElementModel> DynamiteBank = new List<DynamiteBankElementModel> { new DynamiteBankElementModel(1, 50), new DynamiteBankElementModel(5, 125), new DynamiteBankElementModel(25, 500) };

        public int LevelToAddFreeBoostersOn = 0;
    }
}
