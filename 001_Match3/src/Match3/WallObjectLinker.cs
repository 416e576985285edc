/*
 * Drives a wall's animations by level: idleAnims gives the idle state for each level by list
 * index, and destroyAnims maps a level to a destroy state and its duration, all set up through
 * serialized fields.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;
using UnityEngine.Rendering;

namespace Match3
{
    public class WallObjectLinker : MonoBehaviour
    {
        public Animator animator;
        public List<DesroyAnimByLevel> destroyAnims;
        public List<string> idleAnims;
        public SortingGroup sortingGroup;

        public void InitSetLevel(int newLevel)
        {
            // Level 0 and levels past the list leave the current state; otherwise the idle state
            // starts at a random normalized time in its cycle.
            if (newLevel > 0 && newLevel < idleAnims.Count)
            {
                animator.Play(idleAnims[newLevel], 0, (float) GetRandom());
            }
        }

        private static double GetRandom()
        {
            // Uses the match-3 core's Random when a core instance exists, otherwise Unity's global
            // random value.
            if (M3Core.HaveInstance)
            {
                return (float) M3Core.Instance.Random.NextDouble();
            }

            return UnityEngine.Random.value;
        }

        public void PlayDestroyAnim(int level)
        {
            if (animator == null) return;

            string animName = GetDestroyAnimName(level);
            // A level without an entry yields null, so nothing plays.
            if (!string.IsNullOrEmpty(animName))
                animator.Play(animName);
        }

        public string GetDestroyAnimName(int level)
        {
            var anim = destroyAnims.FirstOrDefault(a => a.level == level);
            return anim?.stateName;
        }

        public float GetDestroyDuration(int level)
        {
            var anim = destroyAnims.FirstOrDefault(a => a.level == level);
            // Falls back to 0.5 seconds when no entry matches the level.
            return anim?.duration ?? 0.5f;
        }
    }
    
    [System.Serializable]
    public class DesroyAnimByLevel
    {
        public int level;
        public string stateName;
        public float duration;
    }
}
