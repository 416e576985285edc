/*
 * Moves a colored projectile along a curved path from one grid cell to another and hides the chip
 * waiting there. The constructor converts both grid points to world space at depth 0 and builds
 * the curve. DoOnEnter takes a color-specific projectile from the resource cache and places it at
 * the start. OnUpdate positions it by Progress and fades the target sprite, and OnExit returns the
 * projectile to the cache and plays a matching flash at the end point.
 */
using UnityEngine;

namespace Match3
{
    public class SpawnFlowerbedChip_VisualProcess : VisualProcessBase
    {
        private readonly Vector2 _startPos;
        private readonly Vector2 _endPos;
        private GameObject _flyGo;
        
        private readonly ChipColor color;
        private readonly BezierHelper bezier;
        private readonly SpriteRenderer targetRenderer;
        
        public SpawnFlowerbedChip_VisualProcess(IPoint startPos, IPoint endPos, ChipColor color, 
            Chip targetChip, int duration): base(duration)
        {
            this.color = color;
            
            _startPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0);
            _endPos = Match3Utils.GridToWorld(endPos.X, endPos.Y, 0);
            
            bezier = new BezierHelper(_startPos, _endPos, 0.2f, 0.1f, false);

            targetRenderer = targetChip.GameObject.GetComponentInChildren<SpriteRenderer>();
        }

        protected override void DoOnEnter()
        {
            //spawn flowerbed bullet
            string pref = "Prefabs/Match3Fx/Fly/Pref_Fly_Flowerbed_" + (int) color;
            _flyGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(pref);
            _flyGo.transform.localScale = Vector3.one;
            _flyGo.transform.position = _startPos;
            _flyGo.GetComponent<ReusableFxBase>().Play(1);
        }

        public override void OnUpdate()
        {
            _flyGo.transform.position = bezier.GetPos(Progress);

            // сделать прозрачным цветок последние 20% процесса
            if (Progress > 0.8f)
            {
                // Alpha falls linearly from 1 at Progress 0.8 to 0 at Progress 1; at 0.9 it is 1 -
                // 0.1 / 0.2 = 0.5. Only the first child SpriteRenderer found in the constructor is
                // tinted, and its RGB is forced to white.
                var alpha = 1 - (Progress - 0.8f) / 0.2f;
                targetRenderer.color = new Color(1, 1, 1, alpha);
            }
        }

        public override void OnExit()
        {
            _flyGo.GetComponent<ReusableObject>().ReturnToCache();
            
            //вспышка в момент прибытия
            var fxRemoveChipPath = "Prefabs/Match3Fx/PREF_FX_RemoveChip_" + (int) color;
            var flashGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(fxRemoveChipPath);
            flashGo.transform.position = _endPos;
            flashGo.GetComponent<ReusableFxTimed>().Play(1);
        }
    }
}
