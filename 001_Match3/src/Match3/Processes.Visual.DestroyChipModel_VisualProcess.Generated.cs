/*
 * On entry destroys a chip model's game object and, when an effect name is given, plays that
 * effect from the cache at the object's position.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DestroyChipModel_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly string? _fxName;

        public DestroyChipModel_VisualProcess(GameObject go, string? fxName) : base(0)
        {
            _go = go;
            _fxName = fxName;
        }

        protected override void DoOnEnter()
        {
            Object.Destroy(_go);
            // A null name, which the logic process sets when the model was collected, skips the
            // effect.
            if (string.IsNullOrEmpty(_fxName))
            {
                return;
            }

            // Object.Destroy takes effect at the end of the frame, so _go's position can still be
            // read here.
            GameObject fx = M3Core.Instance.ResourceManager.GetInstanceFromCache(_fxName);
            fx.transform.position = _go.transform.position;
            fx.GetComponent<ReusableFxTimed>().Play(1f);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
