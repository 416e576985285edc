/*
 * Jar obstacle whose visible parts per level come from objectsByLevel, not the base Objects list.
 * It starts its looping animation at a random point, and on a level change it hides everything in
 * allObjects and shows the matching group.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3 {
    public class GumJarObjectLinker : MultiLevelObjectLinker {

        [SerializeField]
        List<GameObject> allObjects;
        [SerializeField]
        List<GosByLevel> objectsByLevel;
        [SerializeField]
        Animator animator;


        protected override void Awake() {
            base.Awake();

            // A random normalized start time keeps several jars from animating in step.
            animator.Play("gum_jar", 0, UnityEngine.Random.value);
        }

        public override void SetNewLevel(int newLevel) {
            base.SetNewLevel(newLevel);

            allObjects.Do(a => a.SetActive(false));
            objectsByLevel.FirstOrDefault(a => a.Level == newLevel).Gos.Do(a => a.SetActive(true));

        }


        /// <summary>
        /// Overrides the base range so AdaptLevel clamps to the levels in objectsByLevel.
        /// </summary>
        protected override void SetMinMaxLevels() {
            this.MinLevel = objectsByLevel.Select(a => a.Level).Min();
            this.MaxLevel = objectsByLevel.Select(a => a.Level).Max();
        }
    }

    [System.Serializable]
    public class GosByLevel {
        public List<GameObject> Gos;
        public int Level;
    }
}
