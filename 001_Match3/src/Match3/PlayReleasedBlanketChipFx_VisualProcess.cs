/*
 * Spawns the released-chip prefab at a cell's world position and grows it from scale 1 to 1.5 over
 * the process duration. On exit it passes the spawned object to the callback.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class PlayReleasedBlanketChipFx_VisualProcess : VisualProcessBase
    {
        private readonly string prefab;
        private readonly Vector3 pos;
        private readonly Action<GameObject> callback;
        private readonly TunerBlanket blanket;

        private GameObject instantiatedPrefab;

        private Vector3 startScale;
        private Vector3 targetScale;

        public PlayReleasedBlanketChipFx_VisualProcess(string prefab, IPoint pos, TunerBlanket blanket, Action<GameObject> callback, int duration) : base(duration)
        {
            this.prefab = prefab;
            this.blanket = blanket;
            this.callback = callback;
            // The cell is converted to world space once, here. DoOnEnter only adds a random z
            // offset to this base position.
            this.pos = Match3Utils.GridToWorld(pos.X, pos.Y);
            this.startScale = Vector3.one;
            this.targetScale = Vector3.one * 1.5f;
        }

        protected override void DoOnEnter()
        {
            instantiatedPrefab = M3Core.Instance.ResourceManager.InstantiatePrefab(prefab);
            instantiatedPrefab.transform.localScale = startScale;

            // generate random pos to chips wont be ovarlapping
            instantiatedPrefab.transform.position = this.pos + new Vector3(0, 0, UnityEngine.Random.Range(-1f, 1f));
            // A sorting group with order 100 sorts the whole prefab, children included, as one
            // unit at that order.
            instantiatedPrefab.AddComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 100;
        }

        public override void OnUpdate()
        {
            instantiatedPrefab.transform.localScale = Vector3.Lerp(startScale, targetScale, Progress);
        }

        public override void OnExit()
        {
            // Nothing here destroys or hides the spawned object; it goes to the callback as it is.
            callback.CallSafe(instantiatedPrefab);
        }
    }

}
