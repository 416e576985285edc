/*
 * Debug overlay that each frame writes a cell's fall column id, lock flags and slow-fall flag into
 * a text mesh, which Start spawns as a child.
 */
namespace Match3
{
    using UnityEngine;

    public class DebugCellInfoVisualizer : MonoBehaviour
    {
        private TextMesh Text;
        public Cell Root;

        private void Start()
        {
            var my = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Debug/StateVizualizer");
            my.transform.SetParent(transform);
            my.transform.localScale = Vector3.one;
            my.transform.localPosition = new Vector3(0, 0, -14);
            Text = my.GetComponent<TextMesh>();
        }

        private void Update()
        {
            if (Root == null)
            {
                // While Root is unassigned the text is left as it was.
                return;
            }
            // The flags are appended straight after the id with no separator; for column 3 with
            // both locks and slow fall, the text reads "3Lin LfrS!".
            string vtxt = M3Core.Instance.FallManager.GetColumn(Root.Pos).id.ToString();
            if (Root.ContainsState(CellState.LOCK_FROM_FALL_IN_ME))
            {
                vtxt += "Lin ";
            }
            if (Root.ContainsState(CellState.LOCK_FROM_FALL_FROM_ME))
            {
                vtxt += "Lfr";
            }
            if (Root.Properties.HasSlowFallFromMeNow)
            {
                vtxt += "S!";
            }

            Text.text = vtxt;
        }
    }
}
