/*
 * Shows a blast explosion effect at one grid position. The constructor converts the position to
 * world space once. DoOnEnter takes an instance of the subclass's FXPrefabName from the resource
 * cache, places it, plays it and plays the striped-launch sound. Nothing is updated or cleaned up
 * after that.
 */
using UnityEngine;

namespace Match3
{
    public abstract class ExplodeBlast_VisualProcessBase : VisualProcessBase
    {
        private readonly Vector3 _pos;

        protected virtual string FXPrefabName { get; }

        public ExplodeBlast_VisualProcessBase(IPoint pos, int duration) : base(duration)
        {
            _pos = Match3Utils.GridToWorld(pos.X, pos.Y);
        }

        protected override void DoOnEnter()
        {
            GameObject fxHor = M3Core.Instance.ResourceManager.GetInstanceFromCache(FXPrefabName);
            fxHor.transform.position = _pos;
            fxHor.GetComponent<ReusableFxTimed>().Play();

            M3Core.Instance.GameSounds.PlaySound(AudioClipName.striped_launch);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
