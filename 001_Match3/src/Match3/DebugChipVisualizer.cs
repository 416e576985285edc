/*
 * Debug overlay that labels a chip each frame with its grid position and letter codes for its
 * active states. The text is red and comes from a child text mesh that Start creates.
 */
namespace Match3
{
    using UnityEngine;

    public class DebugChipVisualizer : MonoBehaviour
    {
        private TextMesh     Text;
        private GameObject   ReplacingState;

        public Chip Root;

        private void Start()
        {
            var my = M3Core.Instance.ResourceManager.InstantiatePrefab("Prefabs/Debug/StateVizualizer");
            my.transform.SetParent(transform);
            my.transform.localScale = Vector3.one;
            my.transform.localPosition = new Vector3(0, 0, -.1f);
            Text = my.GetComponent<TextMesh>();
            Text.color = Color.red;
        }

        private void Update()
        {
            if (Root == null)
            {
                // While Root is unassigned the label keeps its last text.
                return;
            }

            // The label starts with a space and the position, and the codes follow in the order of
            // the checks below. Example: a chip at 2:5 that is being born and falling shows "
            // 2:5BF".
            string vtxt = " " + Root.Pos.X + ":" + Root.Pos.Y;


            if (Root.States.Borning.Exists())
            {
                vtxt += "B";
            }
            if (Root.States.Falling.Exists())
            {
                vtxt += "F";
            }
            if (Root.States.Freezed.Exists())
            {
                vtxt += "Fr";
            }
            if (Root.States.Swaping.Exists())
            {
                vtxt += "S";
            }
            if (Root.States.ProtectedFromHit.Exists())
            {
                vtxt += "P";
            }
            if (Root.States.ProtectedFromHitByBonus.Exists())
            {
                vtxt += "PB";
            }

            Text.text = vtxt;
        }

    }
}
