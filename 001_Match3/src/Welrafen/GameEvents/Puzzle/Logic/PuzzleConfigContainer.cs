using System.Collections.Generic;
using GameEvents.Puzzle.Logic;

namespace Welrafen.GameEvents.Puzzle.Logic
{
    /// <summary>The puzzle events' configs that the game data lists.</summary>
    public class PuzzleConfigContainer
    {
        private readonly List<PuzzleConfig> _configs;

        public PuzzleConfigContainer(PuzzleConfig[] configs)
        {
            _configs = configs != null ? new List<PuzzleConfig>(configs) : new List<PuzzleConfig>();
        }
    }
}
