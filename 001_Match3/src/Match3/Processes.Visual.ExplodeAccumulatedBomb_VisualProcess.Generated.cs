/*
 * Plays the bomb explosion effect at the bomb cell on entry and shrinks it to nothing over the
 * last 20% of progress. It spawns a particle effect once near the end and returns the main effect
 * to the cache on exit.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class ExplodeAccumulatedBomb_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 _pos;
        private GameObject _fx;
        private GameObject? _fxParticles;

        public ExplodeAccumulatedBomb_VisualProcess(IPoint pos, int duration) : base(duration)
        {
            _pos = Match3Utils.GridToWorld(pos.X, pos.Y, 0f);
        }

        protected override void DoOnEnter()
        {
            _fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Destroy_Accumulated_Bomb");
            _fx.transform.position = _pos;
            _fx.transform.localScale = Vector3.one;
            _fx.GetComponent<ReusableFxBase>().Play(1f);
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.striped_launch);
        }

        public override void OnUpdate()
        {
            if (Progress > 0.8f)
            {
                // Example: Progress 0.9 gives shrink 0.5 and a scale of 0.5. At 1.0 the scale is
                // 0.
                float shrink = (Progress - 0.8f) / 0.2f;
                _fx.transform.localScale = Vector3.one * (1f - shrink);
            }
            // The null check limits the particles to one spawn per process.
            if (Progress > 0.95f && _fxParticles == null)
            {
                _fxParticles = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Destroy_Accumulated_Bomb_Particles");
                _fxParticles.transform.position = _pos;
                _fxParticles.transform.localScale = Vector3.one;
                _fxParticles.GetComponent<ReusableFxTimed>().Play(1f);
            }
        }

        public override void OnExit()
        {
            _fx.GetComponent<ReusableFxBase>().ReturnToCache();
        }
    }
}
