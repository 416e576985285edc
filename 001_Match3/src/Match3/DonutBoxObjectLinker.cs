/*
 * Shows a box's donut objects by level, where index i of allObjects is a donut slot. SetNewLevel
 * hides every slot that is not blocked and then shows the first newLevel slots. AddBlockedLevel
 * and RemoveBlockedLevel pin a slot visible or release and hide it. Blocked slots are left
 * untouched by later SetNewLevel calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DonutBoxObjectLinker : MultiLevelObjectLinker
    {
        [SerializeField] private List<GameObject> allObjects;
        [SerializeField] private Animator animator;

        /// <summary>
        /// Slot indices that SetNewLevel must not hide. Because this is a List, adding an index
        /// twice takes two removals before SetNewLevel hides that slot again.
        /// </summary>
        private readonly List<int> blockedLevels = new List<int>();

        public override void SetNewLevel(int newLevel)
        {
            base.SetNewLevel(newLevel);

            for (int i = 0; i < allObjects.Count; i++)
            {
                if (blockedLevels.Contains(i))
                {
                    continue;
                }

                allObjects[i].SetActive(false);
            }

            // Example: newLevel 3 turns on slots 0, 1 and 2, and blocked slots keep whatever state
            // they already had.
            for (int i = 0; i < newLevel; i++)
            {
                allObjects[i].SetActive(true);
            }
        }

        public void AddBlockedLevel(int level)
        {
            blockedLevels.Add(level);
            allObjects[level].SetActive(true);
        }

        public void RemoveBlockedLevel(int level)
        {
            blockedLevels.Remove(level);
            allObjects[level].SetActive(false);
        }

        public void OnHit()
        {
            // Layer 0 at normalized time 0 restarts the clip from its first frame, even if it is
            // already playing.
            animator.Play("Hit", 0, 0);
        }

        protected override void SetMinMaxLevels()
        {
            MinLevel = 1;
            MaxLevel = 9;
        }

        /// <summary>
        /// Returns null for any index outside allObjects rather than throwing.
        /// </summary>
        public GameObject GetDonut(int level)
        {
            if (level < 0 || level >= allObjects.Count)
            {
                return null;
            }
            else
            {
                return allObjects[level];
            }
        }
    }
}
