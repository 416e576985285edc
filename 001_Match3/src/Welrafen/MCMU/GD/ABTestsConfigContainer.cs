using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.Helpers.JSON;
using UnityEngine;

namespace Welrafen.MCMU.GD
{
    /// <summary>The game data's A/B test rows (one per test variant) grouped into tests.</summary>
    public class ABTestsConfigContainer
    {
        /// <summary>The settings type of the tests that the game reads by id; others name theirs in "$type".</summary>
        private static readonly Dictionary<string, Type> ConfigTypes = new Dictionary<string, Type>
        {
            { "Crystals_dec_2018", typeof(RubyDecABTestConfig) }
        };

        public readonly List<ABTestConfig> tests = new List<ABTestConfig>();

        public static ABTestsConfigContainer Parse(ABTestTemplate[] templates)
        {
            var container = new ABTestsConfigContainer();
            if (templates == null)
                return container;

            foreach (var group in templates.GroupBy(t => t.TestID))
            {
                var rows = group.ToList();
                var test = new ABTestConfig
                {
                    testID = group.Key,
                    active = rows.Any(r => r.Active == 1),
                    chosenEntryAfterFinish = rows.Select(r => r.EntryChosenAfterFinish).FirstOrDefault(e => !string.IsNullOrEmpty(e)),
                    requirements = rows.SelectMany(r => r.Requirements ?? new List<IGDRequirement>()).ToList()
                };
                foreach (var row in rows)
                    test.entries.Add(new ABTestEntry { entryID = row.EntryID, weight = row.Weight, config = ParseConfig(group.Key, row.Config) });
                container.tests.Add(test);
            }
            return container;
        }

        private static IABTestConfig ParseConfig(string testID, string config)
        {
            if (!JsonHelper.IsValidJsonObjectData(config))
                return null;
            try
            {
                Type type;
                if (ConfigTypes.TryGetValue(testID, out type))
                    return (IABTestConfig)Newtonsoft.Json.JsonConvert.DeserializeObject(config, type);
                return config.Deserialize<IABTestConfig>();
            }
            catch (Exception e)
            {
                Debug.LogError("AB test " + testID + " config can not be read: " + e.Message);
                return null;
            }
        }
    }
}
