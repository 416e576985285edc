using System.Collections.Generic;
using Expeditions.Map;
using UI;
using UI.Core.Popup;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
    /// The tutorial's shade with a hole over what the player is to look at: screen elements (optionally lifted
    /// above the shade) or an object of the map.
    public class GenericHighlightUI : ExpeditionsPopup
    {
        public RectTransform Hole;
        public GameObject RectangleFrame;
        public GameObject CircleFrame;

        public EEMapObject HighlightedObject { get; private set; }

        private readonly List<(Transform obj, Transform parent, int sibling)> _lifted = new List<(Transform, Transform, int)>();

        public void Initialize(ExpeditionModel model, RectTransform target, List<GameObject> objsToHighlight, bool isRectangle,
            ScreenUIBase targetScreen, bool changeParent, bool useCanvasScale)
        {
            Initialize(model);
            RestoreLifted();
            HighlightedObject = null;

            if (changeParent)
            {
                foreach (GameObject obj in objsToHighlight)
                {
                    _lifted.Add((obj.transform, obj.transform.parent, obj.transform.GetSiblingIndex()));
                    obj.transform.SetParent(transform, true);
                }
            }

            SetShape(isRectangle);
            Hole.gameObject.SetActive(target != null);
            if (target != null)
            {
                float scale = useCanvasScale && targetScreen != null && targetScreen.Canvas != null ? targetScreen.Canvas.scaleFactor : 1f;
                Hole.position = target.position;
                Hole.sizeDelta = target.rect.size * scale;
            }
        }

        public void Initialize(ExpeditionModel model, EEMapObject mapObject)
        {
            Initialize(model);
            RestoreLifted();
            HighlightedObject = mapObject;

            SetShape(false);
            var mapView = model.ExpeditionSession.MapView;
            Vector3 world = mapView.Grid.ToWorldPosition(mapObject.Position);
            Hole.gameObject.SetActive(true);
            Hole.position = mapView.CameraBehaviour.Camera.Camera.WorldToScreenPoint(world);
        }

        protected override void OnClosed()
        {
            RestoreLifted();
            HighlightedObject = null;
            base.OnClosed();
        }

        private void SetShape(bool isRectangle)
        {
            if (RectangleFrame != null)
            {
                RectangleFrame.SetActive(isRectangle);
            }
            if (CircleFrame != null)
            {
                CircleFrame.SetActive(!isRectangle);
            }
        }

        /// Puts the lifted elements back where they stood in their own screens.
        private void RestoreLifted()
        {
            for (int i = _lifted.Count - 1; i >= 0; i--)
            {
                var (obj, parent, sibling) = _lifted[i];
                if (obj != null)
                {
                    obj.SetParent(parent, true);
                    obj.SetSiblingIndex(sibling);
                }
            }
            _lifted.Clear();
        }
    }
}
