using System.Collections.Generic;
using UnityEngine;

namespace Expeditions.Tutorial
{
    public class TutorialConfig : ScriptableObject
    {
        public List<TutorialBigStepConfig> Checkpoints;

        /// Index of the checkpoint in the tutorial's order; -1 when there is none with that id.
        public int FindCheckpoint(string id)
        {
            return Checkpoints.FindIndex(checkpoint => checkpoint.Id == id);
        }
    }
}
