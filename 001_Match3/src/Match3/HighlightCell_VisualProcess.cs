/*
 * Shows a temporary highlight over a cell. On entry it instantiates the highlight prefab at the
 * cell's world position with depth 10, each update sets the sprite's alpha from a curve, and on
 * exit it destroys the object.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class HighlightCell_VisualProcess : VisualProcessBase
    {
        private readonly Cell cell;
        private SpriteRenderer highlight;
        private GameObject highlightGO;
        private Color curColor;

        public HighlightCell_VisualProcess(Cell cell, int duration) : base(duration)
        {
            this.cell = cell;
        }

        protected override void DoOnEnter()
        {
            var pref = "Prefabs/Match3Elements/PREF_Cell_Highlight";
            highlightGO = M3Core.Instance.ResourceManager.InstantiatePrefab(pref);
            highlightGO.transform.position = Match3Utils.GridToWorld(cell.Pos.X, cell.Pos.Y, 10);
            highlightGO.transform.localScale = Vector3.one;
            highlight = highlightGO.GetComponentInChildren<SpriteRenderer>();
            // White with alpha 0, so the highlight stays invisible until the first OnUpdate.
            curColor = Color.white;
            curColor.a = 0;
        }

        public override void OnUpdate()
        {
            // The curve value is halved, so a curve peak of 1 gives alpha 0.5.
            curColor.a = Constants.Instance.CellHighlightAlpha.Evaluate(Progress) * 0.5f;
            highlight.color = curColor;
        }

        public override void OnExit()
        {
            Object.Destroy(highlightGO);
        }
    }
}
