/*
 * Places or removes the selection marker. A NaN position clears it by finding the object tagged
 * SelectedChip and returning it to its cache. Any other position takes a marker from the cache and
 * puts it on that cell at depth -7.
 */
using UnityEngine;

namespace Match3
{
    public class SetSelectedChip_VisualProcess : VisualProcessBase
    {
        private readonly IPoint _pos;

        // constructors
        public SetSelectedChip_VisualProcess(IPoint pos, int duration) : base(duration)
        {
            _pos = pos;
        }

        // override methods
        protected override void DoOnEnter()
        {
            if (_pos.IsNAN())
            {
                // Only an active object with this tag can be found. If there is none, nothing is
                // cleared.
                var selectedChip = GameObject.FindGameObjectWithTag("SelectedChip");
                if (selectedChip != null)
                    selectedChip.GetComponent<ReusableObject>().ReturnToCache();
            }
            else
            {
                var go = M3Core.Instance.ResourceManager.GetInstanceFromCache(Utils.Constants.SelectedChipFx);
                go.transform.position = Match3Utils.GridToWorld(_pos.X, _pos.Y, -7);
            }
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
