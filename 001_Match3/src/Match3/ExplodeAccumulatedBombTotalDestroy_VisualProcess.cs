/*
 * Plays two accumulated-bomb total-destroy effects at two grid positions, with a sound. Over the
 * first 0.7 seconds both effects slide toward the midpoint between those positions, and afterwards
 * they are held there. Grid points are converted to world space once in the constructor. The
 * effect instances are only fetched from the resource cache in DoOnEnter, so OnUpdate depends on
 * DoOnEnter having run first.
 */
using UnityEngine;

namespace Match3
{
    public class ExplodeAccumulatedBombTotalDestroy_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 _pos1;
        private readonly Vector3 _pos2;

        private readonly Vector3 _centerPos;

        private GameObject _fx1;
        private GameObject _fx2;

        public ExplodeAccumulatedBombTotalDestroy_VisualProcess(IPoint pos1, IPoint pos2, int duration) : base(duration)
        {
            _pos1 = Match3Utils.GridToWorld(pos1.X, pos1.Y);
            _pos2 = Match3Utils.GridToWorld(pos2.X, pos2.Y);
            // The midpoint is flattened to z = 0, so both effects end on that plane whatever depth
            // GridToWorld gives the two positions.
            _centerPos = (_pos1 + _pos2) / 2;
            _centerPos.z = 0;
        }

        protected override void DoOnEnter()
        {
            _fx1 = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Destroy_Accumulated_Bomb_TotalDestroy");
            _fx1.transform.position = _pos1;
            _fx1.transform.localScale = Vector3.one;
            _fx1.GetComponent<ReusableFxTimed>().Play();
            
            _fx2 = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Destroy_Accumulated_Bomb_TotalDestroy");
            _fx2.transform.position = _pos2;
            _fx2.transform.localScale = Vector3.one;
            _fx2.GetComponent<ReusableFxTimed>().Play();
            
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.super_lollipop);
        }

        public override void OnUpdate()
        {
            // Example: at TimeSpent 0.35 the lerp factor is 0.5, so each effect is halfway to the
            // centre; from 0.7 on both sit exactly on it.
            if (TimeSpent < 0.7f)
            {
                float value = TimeSpent / 0.7f;
                _fx1.transform.position = Vector3.Lerp(_pos1, _centerPos, value);
                _fx2.transform.position = Vector3.Lerp(_pos2, _centerPos, value);
            }
            else
            {
                _fx1.transform.position = _centerPos;
                _fx2.transform.position = _centerPos;
            }
        }
        
        public override void OnExit()
        {
        }
    }
}
