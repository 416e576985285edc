/*
 * Plays a goal release fx on the main match-3 UI. Each position constructor maps the source point
 * into the UI camera's space: it projects the point to the screen through the main camera, then
 * back through the UI camera, so the fx lands over the same spot on the board. On enter a cached
 * instance is parented to the UI, placed, told to play its release and set fully opaque. On exit
 * it goes to the callback.
 */
using UnityEngine;
using UI;

namespace Match3
{
    using System;

    public class PlayReleasedGoalFxProcess_VisualProcess : VisualProcessBase
    {
        private readonly Match3MainUI mainUi;
        private readonly string prefab;
        private readonly Vector2 pos;
        private readonly Action<ReusableFxGoal> callback;

        private ReusableFxGoal instantiatedPrefab;
        private CanvasGroup elementCanvasGroup;

        public PlayReleasedGoalFxProcess_VisualProcess(string prefab, Action<ReusableFxGoal> callback, int duration)
            : base(duration)
        {
            // The UI is fetched in the shared constructor because both position constructors need
            // its camera to convert the point.
            this.mainUi = UiManager.GetUI<Match3MainUI>(false);
            this.prefab = prefab;
            this.callback = callback;
        }

        public PlayReleasedGoalFxProcess_VisualProcess(string prefab, IPoint pos, Action<ReusableFxGoal> callback, int duration)
            : this(prefab, callback, duration)
        {
            // The grid position becomes a world point under the main camera, then screen pixels,
            // then a point under the UI camera.
            var worldPos = Match3Utils.GridToWorld(pos.X, pos.Y);
            var screenPos = Camera.main.WorldToScreenPoint(worldPos);

            // Storing the result in a Vector2 drops the z value that ScreenToWorldPoint returns.
            this.pos = mainUi.camera.ScreenToWorldPoint(screenPos);
        }

        public PlayReleasedGoalFxProcess_VisualProcess(string prefab, Vector2 worldPos, Action<ReusableFxGoal> callback, int duration)
            : this(prefab, callback, duration)
        {
            var screenPos = Camera.main.WorldToScreenPoint(worldPos);
            this.pos = mainUi.camera.ScreenToWorldPoint(screenPos);
        }

        protected override void DoOnEnter()
        {
            instantiatedPrefab = M3Core.Instance.ResourceManager.GetInstanceFromCache(prefab).GetComponent<ReusableFxGoal>();
            // SetParent keeps the world transform by default, so the local scale is reset right
            // after reparenting.
            instantiatedPrefab.transform.SetParent(mainUi.transform);
            instantiatedPrefab.transform.localScale = Vector3.one;

            instantiatedPrefab.transform.position = pos;

            instantiatedPrefab.PlayRelease();
            elementCanvasGroup = instantiatedPrefab.GetComponent<CanvasGroup>();
            // Alpha is set to 1 after PlayRelease, which replaces whatever alpha the reused
            // instance already had.
            elementCanvasGroup.alpha = 1;
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            callback.CallSafe(instantiatedPrefab);
        }
    }
}
