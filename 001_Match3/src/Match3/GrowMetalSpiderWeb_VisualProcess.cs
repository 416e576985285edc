/*
 * Animates newly created spider webs by growing them from nothing to full size over the process
 * duration, all of them at the same rate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{    
    public class GrowMetalSpiderWeb_VisualProcess : VisualProcessBase
    {
        private readonly List<Cell> _cellsWithNewSpiderweb;
        public GrowMetalSpiderWeb_VisualProcess(List<Cell> cellsWithNew, int duration) : base(duration)
        {
            _cellsWithNewSpiderweb = cellsWithNew;
        }

        protected override void DoOnEnter()
        {
            // Each new chip's visual is built at scale zero so it starts invisible.
            foreach (var cell in _cellsWithNewSpiderweb)
            {
                var go = VisualFactory.CreateVisualChip(cell.Chip, false);
                go.transform.localScale = Vector3.zero;
            }
        }

        public override void OnUpdate()
        {
            // The shared grow curve maps Progress to one scale factor, which is applied to every
            // new web.
            var value = Utils.Constants.Instance.SpiderWebGrowCurve.Evaluate(Progress);
            foreach (var cell in _cellsWithNewSpiderweb)
            {
                var go = cell.Chip.GameObject;
                go.transform.localScale = Vector3.one * value;
            }
        }

        public override void OnExit()
        {
            // Scale is forced to one on exit, so the webs end at full size whatever value the
            // curve has at its end.
            foreach (var cell in _cellsWithNewSpiderweb)
            {
                var go = cell.Chip.GameObject;
                go.transform.localScale = Vector3.one;
            }
        }
    }
}
