/*
 * Base class for puzzle scene elements that fills the MeshRenderer reference from the same object
 * when it is unset.
 */
using UnityEngine;

namespace GameEvents.Puzzle.Scene
{
    public abstract class CNYPuzzleElement : MonoBehaviour
    {
        public MeshRenderer MeshRenderer;

        private void OnValidate()
        {
            if (MeshRenderer == null)
            {
                MeshRenderer = GetComponent<MeshRenderer>();
            }
        }
    }
}
