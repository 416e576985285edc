/*
 * Shows a lightning-beam effect between two grid cells. Both cells are converted to world
 * positions at depth -2 in the constructor. On entry a beam prefab instance is taken from the
 * resource cache and played between them, and the update and exit steps do nothing.
 */
using UnityEngine;

namespace Match3
{
    public class AccumulatedBombBeam_VisualProcess : VisualProcessBase
    {
        private GameObject _fx;
        private readonly Vector3 _start;
        private readonly Vector3 _end;
        private readonly int _additionalFrames;

        private bool _destroyPlayed;

        public AccumulatedBombBeam_VisualProcess(IPoint start, IPoint end, int additionalFrames, int duration) : base(duration)
        {
            _start = Match3Utils.GridToWorld(start.X, start.Y, -2);
            _end = Match3Utils.GridToWorld(end.X, end.Y, -2);
            _additionalFrames = additionalFrames;
        }

        protected override void DoOnEnter()
        {
            _fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_LightningBeam");
            // The cached prefab must have a LightningBeamWiggler somewhere in its hierarchy,
            // because the result is used without a null check.
            var beemExplosion = _fx.GetComponentInChildren<LightningBeamWiggler>();
            beemExplosion.Play(_start, _end);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }

    }
}
