/*
 * Editor test harness that marks the first Count parts of a CNYPuzzle as completed and can undo
 * this, reapplying whenever inspector values change while enabled.
 */
using System.Collections.Generic;
using GameEvents.Puzzle.Scene;
using Sirenix.OdinInspector;
using UnityEngine;

namespace GameEvents.Puzzle
{
    public class CNYPuzzleTest : MonoBehaviour
    {
        public CNYPuzzle View;

        [Range(0, 15)]
        public int Count;

        private bool _enabled;

        [Button]
        private void EnableTest()
        {
            _enabled = true;
            Test();
        }

        [Button]
        private void DisableTest()
        {
            _enabled = false;
            Restore();
        }

        [Button]
        public void Test()
        {
            var ids = new List<int>();
            // Clamps to the part count, so Count 5 on a three-part puzzle yields ids 0, 1 and 2.
            var c = Mathf.Clamp(Count, 0, View.Parts.Count);
            for (var i = 0; i < c; i++)
            {
                ids.Add(i);
            }

            // A null prefab means no coins are created.
            View.Initialize(ids, null);
        }

        [Button]
        public void Restore()
        {
            View.Restore();
        }

        private void OnValidate()
        {
            if (_enabled)
            {
                Test();
            }
            else
            {
                Restore();
            }
        }
    }
}
