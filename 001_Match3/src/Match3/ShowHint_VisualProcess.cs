/*
 * Places the hint fx between the two cells of the hint's move at depth -7. It uses the tutorial
 * variant while a tutorial move is active and stores the spawned object on the hint.
 */
using UnityEngine;

namespace Match3
{
    public class ShowHint_VisualProcess : VisualProcessBase
    {
        private readonly Hint _hint;

        // constructors
        public ShowHint_VisualProcess(Hint hint, int duration) : base(duration)
        {
            _hint = hint;
        }

        // override methods
        protected override void DoOnEnter()
        {
            var fxName = "Prefabs/Match3Fx/PREF_FX_Hint";

            if (M3Core.Instance.TutorialManager.CurMove != null)
                fxName = "Prefabs/Match3Fx/PREF_FX_HintTutorial";

            var go = M3Core.Instance.ResourceManager.GetInstanceFromCache(fxName);

            _hint.SetGameObject(go);

            var pos1 = Match3Utils.GridToWorld(_hint.Move.Pos1.X, _hint.Move.Pos1.Y, -7);
            var pos2 = Match3Utils.GridToWorld(_hint.Move.Pos2.X, _hint.Move.Pos2.Y, -7);
            // Averaging the two cell points puts the fx on the shared edge of the two swapped
            // cells.
            var pos = (pos1 + pos2) / 2;

            _hint.GameObject.transform.position = pos;
            // The prefab as drawn fits a vertical move; for a horizontal move it is turned 90
            // degrees around z.
            if (_hint.Move.IsVertical())
                _hint.GameObject.transform.rotation = Quaternion.identity;
            else
                _hint.GameObject.transform.rotation = Quaternion.Euler(0, 0, 90);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
