/*
 * Shows each of a bonus box's four sides as either locked or broken. Initialize builds a lookup by
 * direction from the inspector list, and SetState then switches one side, so Initialize must run
 * before any SetState call.
 */
namespace Match3
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class BonusBoxLinker : MonoBehaviour
    {
        public List<BonusBoxSideVisual> Sides;
        private Dictionary<Direction, BonusBoxSideVisual> _sides;

        public void Initialize()
        {
            _sides = new Dictionary<Direction, BonusBoxSideVisual>();
            // Each direction takes the first list entry with that direction. First throws if a
            // direction has no entry, and any later duplicates are ignored.
            _sides[Direction.TOP] = Sides.First(e => e.Direction == Direction.TOP);
            _sides[Direction.DOWN] = Sides.First(e => e.Direction == Direction.DOWN);
            _sides[Direction.LEFT] = Sides.First(e => e.Direction == Direction.LEFT);
            _sides[Direction.RIGHT] = Sides.First(e => e.Direction == Direction.RIGHT);
        }

        public void SetState(Direction dir, bool side)
        {
            _sides[dir].SetBraked(side);
        }
    }

    [System.Serializable]
    public class BonusBoxSideVisual
    {
        public Direction Direction;
        public GameObject Block;
        public GameObject Brack;

        /// <summary>
        /// Exactly one of the two objects is active: true shows Brack and hides Block, and false
        /// does the reverse.
        /// </summary>
        public void SetBraked(bool unlocked)
        {
            Block.SetActive(!unlocked);
            Brack.SetActive(unlocked);
        }
    }
}
