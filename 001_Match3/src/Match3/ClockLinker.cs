/*
 * Drives a clock display: SetState lights the gem of every step up to the given level and turns
 * the arrow to that level's angle.
 */
namespace Match3
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class ClockLinker : MonoBehaviour
    {
        public List<ClockState> Steps;
        public GameObject Arrow;

        public void SetState(int level)
        {
            // The level must equal some step's Level, or an exception is thrown before anything
            // changes. Example: with steps 1, 2 and 3, level 2 shows gems 1 and 2 and hides gem 3.
            var step = Steps.FirstOrDefault(s => s.Level == level);
            if (step == null)
            {
                throw new Exception("Unknown step: " + level);
            }

            foreach (var clockState in Steps)
            {
                clockState.Gem.SetActive(clockState.Level <= level);
            }

            Arrow.transform.rotation = Quaternion.Euler(0, 0, step.ArrowAngle);
        }
    }

    [Serializable]
    public class ClockState
    {
        public int Level;
        public float ArrowAngle;
        public GameObject Gem;
    }
}
