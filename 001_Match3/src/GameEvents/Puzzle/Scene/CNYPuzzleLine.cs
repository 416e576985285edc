/*
 * Lists the parts a connecting line depends on and records whether its fade has run.
 */
using System.Collections.Generic;

namespace GameEvents.Puzzle.Scene
{
    public class CNYPuzzleLine : CNYPuzzleElement
    {
        public bool Animated;
        public List<CNYPuzzlePart> Parts = new List<CNYPuzzlePart>();
    }
}
