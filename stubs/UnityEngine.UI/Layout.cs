// Stand-in for Unity's UI layout and canvas components (UnityEngine.UI): layout groups and LayoutRebuilder lay
// out nothing; CanvasScaler sets its canvas's scale factor from the screen size as the engine does;
// GraphicRaycaster finds the graphics of its canvas under a screen point with real rect math.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>The stand-in lays nothing out, so there is nothing to rebuild.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected virtual void Update() => Handle();

        /// <summary>Sets the canvas's scale factor for the current screen size, as the engine's scaler does.</summary>
        private void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace) return;
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize) { canvas.scaleFactor = 1f; return; }
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: canvas.scaleFactor = Mathf.Min(w, h); break;
                case ScreenMatchMode.Shrink: canvas.scaleFactor = Mathf.Max(w, h); break;
                default:
                    var log = Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight);
                    canvas.scaleFactor = Mathf.Pow(2f, log);
                    break;
            }
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        public virtual int priority => 0;

        /// <summary>Adds the active raycast-target graphics under this canvas that contain the pointer, topmost
        /// (last drawn) first. The canvas is taken as an overlay: screen points are its world points.</summary>
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = GetComponentsInChildren<Graphic>()
                .Where(g => g.raycastTarget && g.isActiveAndEnabled && g.rectTransform != null
                            && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, null))
                .Reverse();
            foreach (var g in hits) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
        }
    }
}
