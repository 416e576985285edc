/*
 * Removes a wax tuner's visuals on entry by playing the wax destroy effect at the tuner's cell and
 * returning the tuner's game object to the cache.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DecrementTunerWaxLevel_VisualProcess : VisualProcessBase
    {
        private readonly TunerWax _tuner;

        public DecrementTunerWaxLevel_VisualProcess(TunerWax tuner, int duration) : base(duration)
        {
            _tuner = tuner;
        }

        protected override void DoOnEnter()
        {
            // The z of 8 given here is set again inside PlayDestroyFx, which forces z to 8 for any
            // caller.
            Vector3 pos = Match3Utils.GridToWorld(_tuner.Pos.X, _tuner.Pos.Y, 8f);
            PlayDestroyFx(pos, "Prefabs/Match3Fx/PREF_FX_Destroy_Wax_1");
            Utils.GameObjectExtensions.ReturnToCache(_tuner.GameObject);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }

        private void PlayDestroyFx(Vector3 pos, string fxName)
        {
            GameObject fx = M3Core.Instance.ResourceManager.GetInstanceFromCache(fxName);
            pos.z = 8f;
            fx.transform.position = pos;
            // The effect prefab must carry a ReusableFxTimed component.
            fx.GetComponent<ReusableFxTimed>().Play(1f);
        }
    }
}
