/*
 * Logic half of the fx played when a chip is released from a blanket. It runs on a fixed 0.15
 * timer, tells the blanket on enter that its value will change by delta after the animation, and
 * passes the prefab, position, blanket and callback to the visual process, which hands the spawned
 * object to that callback.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class PlayReleasedBlanketChipFx_LogicProcess : LogicProcessBase
    {
        private readonly Action<GameObject> callback;
        private readonly IPoint pos;
        private readonly string prefab;
        private readonly TunerBlanket blanket;
        private readonly int delta;

        public PlayReleasedBlanketChipFx_LogicProcess(string prefab, IPoint pos, TunerBlanket blanket, int delta, Action<GameObject> callback)
        {
            this.pos = pos;
            this.prefab = prefab;
            this.blanket = blanket;
            this.delta = delta;
            this.callback = callback;

            SetTimer(.15f);

        }

        protected override void DoOnEnter()
        {
            this.blanket.ValueWillBeChangedAfterAnim(delta);
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new PlayReleasedBlanketChipFx_VisualProcess(prefab, pos, blanket, callback, ProcessTimer.Duration);
        }
    }
}
