/*
 * Editor button that lays the direct children out in a grid of X columns starting at this
 * transform's position, moving XOffset per column and YOffset per row.
 */
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Sirenix.OdinInspector;
using UnityEngine;

namespace HelpEditor
{
    public class CommonGridLayout : MonoBehaviour
    {
        public int X;

        public float XOffset;
        public float YOffset;

        [Button]
        private void Execute()
        {
            var children = transform.GetTopChildren().ToList();
            for(int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                // Child i goes to column i % X and row floor(i / X), so with X = 3, child 4 lands
                // in column 1 of row 1.
                var pos = transform.position + new Vector3(i % X * XOffset, Mathf.FloorToInt(i / (float)X) * YOffset);
                child.transform.position = pos;
            }
        }
    }
}
