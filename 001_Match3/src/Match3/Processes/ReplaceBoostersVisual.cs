/*
 * Visual part of booster replacement. On entry it instantiates the template's arrival prefab, and
 * once it loads, places it over the target cell in the effects camera's space, plays it, and
 * starts a logic process that turns the cell's highlight off.
 */
using LoadableContent.Confectum;
using LoadableContent.Confectum.Match3;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Match3.Processes
{
    public class ReplaceBoostersVisual : VisualProcessBase
    {
        private readonly ConfectumModel _confectum;
        private readonly Cell _cell;

        public ReplaceBoostersVisual(ConfectumModel confectum, Cell cell, int duration) : base(duration)
        {
            _confectum = confectum;
            _cell = cell;
        }

        protected override void DoOnEnter()
        {
            var loadOp =
                Addressables.InstantiateAsync(
                    "Assets/Events/Confectum/" + _confectum.TemplateID +
                    "/Prefabs/Match3/Arrival.prefab");
            loadOp.Completed += operation =>
            {
                // The grid cell goes to world, then to screen through the main camera, then back
                // to world through the effects camera at depth 10, so the effect lines up with the
                // board cell.
                var result = Camera.main.WorldToScreenPoint(
                    Match3Utils.GridToWorld(_cell.Pos.X, _cell.Pos.Y));
                result.z = 10;
                operation.Result.transform.position = UiManager.GetUI<Match3MainUI>(false).effectsCamera
                    .ScreenToWorldPoint(result);
                operation.Result.GetComponent<ReusableFxTimed>().Play(1);
                
                M3Core.Instance.ProcessManager.StartLogicProcess(new HighlightCell_LogicProcess(_cell, false));
            };
        }

        public override void OnUpdate()
        {
            
        }

        public override void OnExit()
        {
            
        }
    }
}
