/*
 * Plays the spoon or hammer effect over a grid cell on the effects camera. The constructor maps
 * the cell from grid to world to screen through the main camera, then back into the effects
 * camera's world space, so the effect overlays the board position. The effect is taken from the
 * resource cache on enter and returned on exit.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class UseTrickHummer_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 _pos;
        private readonly Match3MainUI _mainUi;

        private ReusableFxBase _fx;

        public UseTrickHummer_VisualProcess(IPoint pos, int duration) : base(duration)
        {
            _mainUi = M3Core.Instance._mainUi;
            Vector3 originalPosition = Match3Utils.GridToWorld(pos.X, pos.Y);
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(originalPosition);
            // Sets the depth in front of the effects camera at which the screen point is placed
            // back into its world space.
            screenPoint.z = 10f;
            _pos = _mainUi.effectsCamera.ScreenToWorldPoint(screenPoint);
        }

        protected override void DoOnEnter()
        {
            var fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Trick_Spoon");
            fx.transform.SetParent(_mainUi.effectsCamera.transform);
            // Scaled by the canvas scale so the effect size follows the UI scaling.
            fx.transform.localScale = Vector3.one * M3Core.Instance._mainUi.CanvasScale;
            fx.transform.position = _pos;
            
            _fx = fx.GetComponent<ReusableFxBase>();
            _fx.Play(1f);
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.spoon);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            // Relies on DoOnEnter having run, since _fx is only assigned there.
            _fx.ReturnToCache();
        }
    }
}
