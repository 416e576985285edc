using System;
using DG.Tweening;
using Expeditions.Map;
using UnityEngine;

namespace Expeditions.Camera
{
    /// <summary>The orthographic camera over the expedition map: moves and zooms inside the map's corners and
    /// turns pointer and world positions into map cells.</summary>
    public class ExpeditionsCamera : MonoBehaviour
    {
        public UnityEngine.Camera Camera;
        public IsometricGridBase Grid;

        public float Speed = 1f;
        public float PushSpeed = 10f;
        public float PushPercent = 0.05f;
        public float MoveDuration = 0.5f;
        public float ZoomDuration = 0.5f;
        /// <summary>x: the nearest zoom (smallest orthographic size), y: the farthest.</summary>
        public Vector2 SoftZoomBounds = new Vector2(3f, 12f);

        public Func<float> GetMinX = () => float.MinValue;
        public Func<float> GetMaxX = () => float.MaxValue;
        public Func<float> GetMinY = () => float.MinValue;
        public Func<float> GetMaxY = () => float.MaxValue;

        private Action _onMoved;
        private Tween _moveTween;
        private Tween _zoomTween;

        private void Awake()
        {
            if (Camera == null) Camera = GetComponent<UnityEngine.Camera>();
        }

        public void Initialize(Action onMoved)
        {
            _onMoved = onMoved;
        }

        public void SetPosition(Vector3 position)
        {
            var clamped = new Vector3(Mathf.Clamp(position.x, GetMinX(), GetMaxX()),
                Mathf.Clamp(position.y, GetMinY(), GetMaxY()), Camera.transform.position.z);
            if (clamped == Camera.transform.position) return;
            Camera.transform.position = clamped;
            _onMoved?.Invoke();
        }

        public void SetPositionDelta(Vector3 delta)
        {
            SetPosition(Camera.transform.position + delta);
        }

        public void MoveTo(Vector3 target, Action onComplete)
        {
            _moveTween?.Kill();
            var from = Camera.transform.position;
            _moveTween = DOTween.To(() => 0f, t => SetPosition(Vector3.Lerp(from, target, t)), 1f, MoveDuration)
                .OnComplete(() => onComplete?.Invoke());
        }

        public void SetZoom(float size)
        {
            Camera.orthographicSize = Mathf.Clamp(size, SoftZoomBounds.x, SoftZoomBounds.y);
            SetPositionDelta(Vector3.zero);
            _onMoved?.Invoke();
        }

        public void SetZoomDelta(float delta)
        {
            SetZoom(Camera.orthographicSize + delta);
        }

        public void ChangeZoomSmooth(float size, Action onComplete)
        {
            _zoomTween?.Kill();
            var from = Camera.orthographicSize;
            _zoomTween = DOTween.To(() => 0f, t => SetZoom(Mathf.Lerp(from, size, t)), 1f, ZoomDuration)
                .OnComplete(() => onComplete?.Invoke());
        }

        public void ZoomOut(Action onComplete)
        {
            ChangeZoomSmooth(SoftZoomBounds.y, onComplete);
        }

        public Vector3 GetPointerWorldPosition()
        {
            return Camera.ScreenToWorldPoint(Input.mousePosition);
        }

        public Vector3 GetScreenCenterWorldPosition()
        {
            return Camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f));
        }

        public GridPosition GetWorldGridPosition(Vector3 worldPosition)
        {
            return Grid.ToIso(worldPosition);
        }

        /// <summary>The map cell under the pointer; null off the map.</summary>
        public IGridElement GetPointerGridElement()
        {
            return GetPointerGridElement(Input.mousePosition);
        }

        public IGridElement GetPointerGridElement(Vector2 screenPosition)
        {
            var position = GetWorldGridPosition(Camera.ScreenToWorldPoint(screenPosition));
            return Grid.IsOut(position) ? null : new GridElementAdapter(position);
        }

        /// <summary>The map object view under the pointer, or null.</summary>
        public IGridElement Raycast()
        {
            var hit = Physics2D.Raycast(GetPointerWorldPosition(), Vector2.zero);
            return hit.collider != null ? hit.collider.GetComponent<IGridElement>() : null;
        }

        private void OnDestroy()
        {
            _moveTween?.Kill();
            _zoomTween?.Kill();
        }
    }
}
