using System.Collections.Generic;
using System.Linq;

namespace Welrafen.MCMU.GD
{
    /// <summary>An A/B test as the game data lists it: its variants, whether it runs and the variant kept after it.</summary>
    public class ABTestConfig
    {
        public string testID;
        public bool active;
        public string chosenEntryAfterFinish;
        public List<ABTestEntry> entries = new List<ABTestEntry>();
        public List<IGDRequirement> requirements = new List<IGDRequirement>();

        /// <summary>Whether the player may join the test: every requirement of it holds.</summary>
        public bool CheckRequirements(GameData gameData, PlayerProgress playerProgress)
        {
            return requirements.All(r => r.Check(gameData, playerProgress));
        }

        public ABTestEntry GetEntryByID(string entryID)
        {
            return entries.FirstOrDefault(e => e.entryID == entryID);
        }
    }
}
