/*
 * Creates, moves, recolours and destroys the GameObjects that show map objects, in response to
 * expedition events routed through OnEvent. Each visual is registered in the map holder's grid,
 * which later events use to find it, and spawned visuals are also kept in _list so Clear can
 * destroy them. Renderer colour shows object state: white for Available, the resource's
 * transparent colour for SubVisible, and zero-alpha white otherwise. Colours are applied at once
 * or as a DOTween fade, whose callback can destroy the visual. Public helpers turn map objects and
 * grid positions into world, screen and viewport positions for widgets, UI fly effects and bounds
 * checks.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Helpers;
using DG.Tweening;
using Events.UIEvents;
using Expeditions.Commands;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Palette;
using Helpers.Log;
using Weldavo.Core;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Objects.Buildings;
using LoadableContent.Expeditions.UI;
using UI.Components;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;
using PlaySound = Expeditions.Map.Events.PlaySound;

namespace Expeditions.Managers
{
    public class VisualManager : ExpeditionManagerBase
    {
        /// <summary>
        /// Spawned visuals are created without the pool and destroyed with Object.Destroy; only the
        /// click effect uses the pool.
        /// </summary>
        private const bool USE_POOLING = false;
        private ExpeditionSession _expeditionSession;
        private EEMapHolder _mapHolder;
        private EEPaletteTable _paletteTable;
        
        /// <summary>
        /// Holds the spawned visuals so Clear can destroy them; Destroy removes each entry it
        /// handles.
        /// </summary>
        private List<GameObject> _list = new List<GameObject>();
        
        /// <summary>
        /// Hashed once for the Animator float parameter that SetAnimatorsEnabled sets.
        /// </summary>
        private int _offsetId = Animator.StringToHash("Offset");

        public VisualManager(ExpeditionSession expeditionSession, EEMapHolder mapHolder, EEPaletteTable paletteTable)
        {
            _expeditionSession = expeditionSession;
            _mapHolder = mapHolder;
            _paletteTable = paletteTable;
        }

        public void Init()
        {
        }

        /// <summary>
        /// Returns true for every event, whether handled or not.
        /// </summary>
        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case CellClicked cellClicked:
                    ShowCellClickEffect(cellClicked.GridPosition);
                    break;
                case SpawnObjects spawn:
                    Spawn(spawn);
                    break;
                case DespawnObjects despawn:
                    Despawn(despawn);
                    break;
                case AnimateGiveResources giveResources:
                    AnimateResources(giveResources);
                    break;
                case AnimateStars animateStars:
                    AnimateStar(animateStars);
                    break;
                case ObjectAvailableStateChanged changed:
                    OnObjectAvailableStateChanged(changed);
                    break;
                case RelocateObject relocateObject:
                    RelocateMapObject(relocateObject);
                    break;
                case ObjectSelectionStateChanged objectSelectionStateChanged:
                    ObjectSelectionStateChanged(objectSelectionStateChanged);
                    break;
                case ObjectStateChanged objectStateChanged:
                    OnObjectStateChanged(objectStateChanged);
                    break;
            }

            return true;
        }


        public override void Dispose()
        {
            _expeditionSession = null;
            _mapHolder = null;
            _paletteTable = null;
        }

        /// <summary>
        /// The click effect is a pooled view parented to the grid root, placed at the cell pivot
        /// and returned to the pool after two seconds.
        /// </summary>
        private void ShowCellClickEffect(GridPosition gridPosition)
        {
            var brush = _expeditionSession.MapResources.MapClickBrush;
            var effect = InstantiateBrushView(brush, true);
            effect.transform.SetParentAndReset(_mapHolder.Grid.Root);
            effect.transform.position = GetVisualPivot(gridPosition);

            // AddTo ties the timer subscription to the map view. The effect is never added to
            // _list, so the Remove inside Destroy does nothing for it.
            Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(l => { Destroy(effect, true); })
                .AddTo(_expeditionSession.MapView);
        }

        private void OnObjectAvailableStateChanged(ObjectAvailableStateChanged changed)
        {
            // Only these target states change the visual; any other, Completed included, leaves it
            // untouched.
            switch (changed.ToState)
            {
                case MapObjectStateType.SubVisible:
                case MapObjectStateType.Available:
                case MapObjectStateType.Despawned:
                    UpdateVisibility(changed.MapObject, changed.Animate, changed.FromState, changed.ToState, null);
                    break;
            }
        }

        private void OnObjectStateChanged(ObjectStateChanged objectStateChanged)
        {
            // Pushes the new state as an int into MapObjectView with transition enabled; visuals
            // without that component are ignored.
            var visual = _mapHolder.Grid.Get(objectStateChanged.MapObject);
            var mapObjectView = visual.GetComponent<MapObjectView>();
            if (mapObjectView == null) return;
            mapObjectView.SetState((int)objectStateChanged.State, true);
        }

        private void ObjectSelectionStateChanged(ObjectSelectionStateChanged objectSelectionStateChanged)
        {
            var visual = _mapHolder.Grid.Get(objectSelectionStateChanged.MapObject);
            if (visual == null) return;
            switch (objectSelectionStateChanged.Selection)
            {
                case global::Expeditions.Map.Events.ObjectSelectionStateChanged.SelectionType.Standard:
                    if (objectSelectionStateChanged.State)
                    {
                        var resources = _mapHolder.MapResources;
                        // FadedObjectScale is used only when the event asks for scaling; otherwise
                        // the scale is 1.
                        var scale = objectSelectionStateChanged.UseScale ? resources.FadedObjectScale : 1;
                        // The component is added on select and removed on deselect, so each
                        // selection starts with a fresh one.
                        var animator = visual.AddComponent<SelectionAnimator>();
                        animator.Initialize(visual.transform,visual.GetComponent<EEBrushView>().Renderers, resources.FadedObjectColorFrom,
                            resources.FadedObjectColorTo, resources.FadedObjectColorSpeed,
                            scale);
                    }
                    else
                    {
                        // DestroyImmediate removes the component at once rather than at the end of
                        // the frame, so GetComponent no longer finds it within the same frame.
                        Object.DestroyImmediate(visual.GetComponent<SelectionAnimator>());
                    }

                    break;
                case global::Expeditions.Map.Events.ObjectSelectionStateChanged.SelectionType.SubVisible:
                    if (objectSelectionStateChanged.State)
                    {
                        // Instant swap between the Available and SubVisible colours. Because
                        // AnimateSetVisibility turns colliders on only for a white target,
                        // selecting turns the collider off and deselecting turns it back on.
                        InstantSetVisibility(visual, GetColor(MapObjectStateType.Available),
                            GetColor(MapObjectStateType.SubVisible), null);
                    }
                    else
                    {
                        InstantSetVisibility(visual, GetColor(MapObjectStateType.SubVisible),
                            GetColor(MapObjectStateType.Available), null);
                    }

                    break;
                default:
                    // Selection types other than Standard and SubVisible throw.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void RelocateMapObject(RelocateObject relocateObject)
        {
            var mapObject = relocateObject.MapObject;
            // The visual is looked up by the old cell on the object's layer, and a missing visual
            // throws.
            var visual = _mapHolder.Grid.Get(relocateObject.MapObject.MapLayer, relocateObject.FromPosition);
            if (visual == null)
            {
                throw new NullReferenceException($"Failed to relocate object {relocateObject.MapObject}: visual is null");
            }
            // The old cell is cleared before Set registers the visual at the new cell, so the grid
            // does not hold it at both cells.
            _mapHolder.Grid.CleanLayer(relocateObject.MapObject.MapLayer, relocateObject.FromPosition);
            
            Set(relocateObject.ToPosition, mapObject, visual, relocateObject.ChangeTransformPosition);
            
            HandleObjVisibility(mapObject, visual, relocateObject.ToPosition);
        }

        private void AnimateResources(AnimateGiveResources giveResources)
        {
            // The object's world centre goes to screen space through the map camera, then back to
            // world space through the UI camera, so the fly effect starts over the object in UI
            // space.
            var visualPiecePosition = MapObjectToScreenPosition(giveResources.MapObject);
            UI.Components.UICamera uiCamera = UI.Components.UICamera.Instance;
            UIEventManager.OnEvent(new ExpeditionResourcesFlyEvent(
                uiCamera.Camera.ScreenToWorldPoint(visualPiecePosition), giveResources.Container));
        }

        private void AnimateStar(AnimateStars animateStars)
        {
            // The sound is requested before the fly starts; AnimateStarsFinished is sent from the
            // callback handed to the UI event.
            _expeditionSession.SendEvent(new PlaySound(ExpeditionsSound.star_flight));
            var visualPiecePosition = MapObjectToScreenPosition(animateStars.MapObject);
            UI.Components.UICamera uiCamera = UI.Components.UICamera.Instance;
            var worldPosition = uiCamera.Camera.ScreenToWorldPoint(visualPiecePosition);
            UIEventManager.OnEvent(new ExpeditionStarFlyEvent(worldPosition,animateStars.Count, () =>
            {                 
                _expeditionSession.SendEvent(new AnimateStarsFinished(animateStars.MapObject));
            }));
        }

        private Vector2 MapObjectToScreenPosition(EEMapObject mapObject)
        {
            // A null object maps to the screen origin, which is the bottom-left corner.
            if (mapObject == null) return Vector2.zero;

            // The returned delegate is invoked at once, so the centre uses the object's current
            // position.
            var visualCenter = GetVisualCenter(mapObject, mapObject.Position)();
            // Z is set to 0 before projecting, and the screen depth is dropped by the conversion
            // to Vector2.
            var screenPoint = _mapHolder.CameraBehaviour.Camera.Camera.WorldToScreenPoint(visualCenter.WithZ(0));
            return screenPoint;
        }

        private void UpdateVisibility(EEMapObject mapObject, bool animate, MapObjectStateType from,
            MapObjectStateType state, TweenCallback callback)
        {
            var visualObject = _mapHolder.Grid.Get(mapObject);
            // When no visual is found, the error is logged and callback is never invoked.
            if (visualObject == null)
            {
                LogHelper.LogError($"visual map object is null {mapObject}", LogLevel.Editor);
                return;
            }

            var fromColor = GetColor(from);
            var color = GetColor(state);

            // Child animators are toggled only for destructible objects.
            if (mapObject.BrushAsset.Specific == ObjectSpecificType.Destructible)
            {
                SetAnimatorsEnabled(visualObject.GetComponentsInChildren<Animator>(), state);
            }

            UpdateVisibility(visualObject, animate, fromColor, color, callback);
        }

        /// <summary>
        /// SubVisible stops the animators; Available restarts them, and each one gets its own
        /// random Offset between 0 and 1. Other states leave them as they are.
        /// </summary>
        private void SetAnimatorsEnabled(Animator[] animators, MapObjectStateType state)
        {
            foreach (var animator in animators)
            {
                switch (state)
                {
                    case MapObjectStateType.SubVisible:
                        animator.enabled = false;
                        break;
                    case MapObjectStateType.Available:
                        animator.enabled = true;
                        animator.SetFloat(_offsetId, UnityEngine.Random.value);
                        break;
                }
            }
        }

        private void UpdateVisibility(GameObject visualObject, bool animate, Color from, Color color,
            TweenCallback callback)
        {
            if (animate)
            {
                AnimateSetVisibility(visualObject, @from, color, callback);
            }
            else
            {
                InstantSetVisibility(visualObject, @from, color, callback);
            }
        }

        private void InstantSetVisibility(GameObject visualObject, Color from, Color color, TweenCallback callback)
        {
            AnimateSetVisibility(visualObject, from, color, 0, callback);
        }

        private void AnimateSetVisibility(GameObject visualObject, Color from, Color color, TweenCallback callback)
        {
            AnimateSetVisibility(visualObject, from, color, _mapHolder.MapResources.AnimateObjectDuration, callback);
        }

        private static void AnimateSetVisibility(GameObject visualObject, Color from, Color color, float duration,
            TweenCallback callback)
        {
            // Without a brush view the colour is not touched and callback runs immediately.
            var brushView = visualObject.GetComponent<EEBrushView>();

            if (brushView == null)
            {
                callback?.Invoke();
                return;
            }

            if (brushView != null)
            {
                // Colliders are on only when the target is exactly white, which GetColor returns
                // only for Available.
                brushView.SetColliderState(color == Color.white);
            }

            // For a fade, the renderers first snap to from, so the tween starts from the given
            // colour rather than from whatever was shown before.
            if (duration > 0)
            {
                foreach (var renderer in brushView.Renderers)
                {
                    renderer.color = from;
                }
            }

            // A duration of zero or less applies the target colour at once and runs callback
            // synchronously.
            if (duration <= 0)
            {
                foreach (var renderer in brushView.Renderers)
                {
                    renderer.color = color;
                }

                callback?.Invoke();
                return;
            }

            // All renderer tweens are inserted at time 0 so they run in parallel, and the appended
            // callback fires once they finish. For example, an animated despawn fades from white
            // to alpha 0 over AnimateObjectDuration and then destroys the visual.
            var sequence = DOTween.Sequence();
            foreach (var renderer in brushView.Renderers)
            {
                sequence.Insert(0, renderer.DOColor(color, duration));
            }

            sequence.AppendCallback(callback);
        }

        /// <summary>
        /// Despawned and any unlisted state map to white with alpha 0.
        /// </summary>
        private Color GetColor(MapObjectStateType state)
        {
            switch (state)
            {
                case MapObjectStateType.Available:
                    return Color.white;
                case MapObjectStateType.SubVisible:
                    return _mapHolder.MapResources.TransparentObjectColor;
                case MapObjectStateType.Despawned:
                default:
                    return new Color(1, 1, 1, 0);
            }
        }

        private void Despawn(DespawnObjects objects)
        {
            foreach (var element in objects.Elements)
            {
                // The grid entry is cleaned before any fade starts; after that, the fading
                // instance is held only by the closure and _list until Destroy runs.
                var instance = _mapHolder.Grid.Get(element);
                _mapHolder.Grid.CleanLayer(element);
                if (objects.Animate)
                {
                    UpdateVisibility(instance, objects.Animate, GetColor(MapObjectStateType.Available),
                        GetColor(MapObjectStateType.Despawned),
                        () => { Destroy(instance, false); });
                }
                else
                {
                    Destroy(instance, false);
                }
            }
        }

        /// <summary>
        /// Removes the instance from _list first, so Clear does not destroy it again; pooled
        /// instances go back to SimplePool and others are destroyed by Object.Destroy.
        /// </summary>
        private void Destroy(GameObject instance, bool pooling)
        {
            _list.Remove(instance);
            if (pooling)
            {
                SimplePool.Despawn(instance, false);
            }
            else
            {
                Object.Destroy(instance);
            }
        }

        private void Spawn(SpawnObjects objects)
        {
            foreach (var element in objects.Elements)
            {
                Spawn(element, element.BrushAsset, objects.Animate);
            }
        }

        private void Spawn(EEMapObject mapObject, EEBrush brush, bool animate)
        {
            // If the object already has a visual, it is logged together with its brush and
            // skipped, so no second instance is created.
            var oldMapObject = _mapHolder.Grid.Get(mapObject);
            if (oldMapObject != null)
            {
                LogHelper.LogError(
                    $"double set {mapObject} brush: {_expeditionSession.PaletteTable.GetBrush(mapObject.GetBrushHash(false))}",
                    LogLevel.Editor);
                return;
            }

            var instance = InstantiateBrushView(brush, USE_POOLING);

            // Tracked before it is registered in the grid, so Clear can reach it.
            _list.Add(instance);
            Set(mapObject.Position, mapObject, instance);
            // Buildings start in the state that ResourcesManager reports, applied without a
            // transition.
            if (mapObject.Specific == ObjectSpecificType.Building
                || mapObject.Specific == ObjectSpecificType.BlockingBuilding)
            {
                BuildingObjectState state = _expeditionSession.ResourcesManager.GetBuildingState(mapObject);
                instance.GetComponent<MapObjectView>().SetState(state.State, false);
            }

            // NPC visibility is handed to the NPC manager together with the spawn position.
            HandleObjVisibility(mapObject, instance, mapObject.Position);
        }

        private static GameObject InstantiateBrushView(EEBrush brush, bool pooling)
        {
            var instance = MapTools.CreateBrushView(brush.GetView(), brush, pooling);

            return instance;
        }

        private void HandleObjVisibility(EEMapObject mapObject, GameObject view, GridPosition position)
        {
            if (mapObject.Specific == ObjectSpecificType.NPC)
            {
                _expeditionSession.NpcManager.HandleNPCVisibility(mapObject, view, position);
            }
        }

        /// <summary>
        /// Names the view by brush and cell for the hierarchy, registers it in the grid with
        /// changeTransformPosition passed through, and for flat layers also gives the brush view
        /// its grid position.
        /// </summary>
        private void Set(GridPosition position, EEMapObject mapObject, GameObject view, bool changeTransformPosition = true)
        {
            view.name = $"{mapObject.BrushAsset.name} | {position}";
            _mapHolder.Grid.Set(mapObject, position, view, changeTransformPosition);
            switch (mapObject.MapLayer)
            {
                case MapLayer.Water:
                case MapLayer.Ground:
                case MapLayer.Roads:
                case MapLayer.Decals:
                    var brushView = view.GetComponent<EEBrushView>();
                    if (brushView != null)
                    {
                        // Uses the object's own Position, not the position argument.
                        brushView.SetGridPosition(mapObject.Position);
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns a delegate, so the pivot is computed when it is invoked and follows later
        /// changes to mapObject.Position. The state check, and its throw for unlisted states,
        /// happens when this method is called. The position argument is used only when mapObject is
        /// null.
        /// </summary>
        public Func<Vector3> GetWidgetPivot(EEMapObject mapObject, GridPosition position)
        {
            if (mapObject == null)
            {
                return () => { return _expeditionSession.VisualManager.GetVisualPivot(position); };
            }

            switch (mapObject.State)
            {
                case MapObjectStateType.Despawned:
                    return () => { return _expeditionSession.VisualManager.GetVisualPivot(mapObject.Position); };
                case MapObjectStateType.SubVisible:
                case MapObjectStateType.Available:
                case MapObjectStateType.Completed:
                    return () =>
                    {
                        // Visible objects add the brush's widget offset to the cell pivot; an
                        // object without a brush gets the bare pivot.
                        return GetVisualPivot(mapObject.Position) + (Vector3)(mapObject.BrushAsset == null
                            ? Vector2.zero
                            : mapObject.BrushAsset.GetWidgetPivot());
                    };
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Same shape as GetWidgetPivot, but adds the brush's visual centre offset instead of its
        /// widget pivot.
        /// </summary>
        public Func<Vector3> GetVisualCenter(EEMapObject mapObject, GridPosition position)
        {
            if (mapObject == null)
            {
                return () => { return _expeditionSession.VisualManager.GetVisualPivot(position); };
            }

            switch (mapObject.State)
            {
                case MapObjectStateType.Despawned:
                    return () => { return _expeditionSession.VisualManager.GetVisualPivot(mapObject.Position); };
                case MapObjectStateType.SubVisible:
                case MapObjectStateType.Available:
                case MapObjectStateType.Completed:
                    return () =>
                    {
                        var center = GetVisualPivot(mapObject.Position);
                        if (mapObject.BrushAsset != null)
                        {
                            center += (Vector3)mapObject.BrushAsset.GetVisualCenter();
                        }

                        return center;
                    };
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public Vector3 GetVisualPivot(GridPosition position)
        {
            return _mapHolder.Grid.ToWorldPosition(position);
        }

        public GameObject GetVisual(EEMapObject mapObject)
        {
            return _mapHolder.Grid.Get(mapObject);
        }

        /// <summary>
        /// Returns false for a null object, for Despawned or any other state outside SubVisible,
        /// Available and Completed, and when no visual is registered. If bounds cannot be found, it
        /// still returns true with an empty rect at the origin.
        /// </summary>
        public bool GetViewportRect(EEMapObject mapObject, out Rect rect)
        {
            rect = new Rect();
            if (mapObject == null || (mapObject.State != MapObjectStateType.SubVisible &&
                                      mapObject.State != MapObjectStateType.Available &&
                                      mapObject.State != MapObjectStateType.Completed))
            {
                return false;
            }

            var visualObject = _mapHolder.Grid.Get(mapObject);
            if (visualObject == null)
            {
                LogHelper.LogError($"visual map object is null {mapObject}", LogLevel.Editor);
                return false;
            }

            if (EEBrush.GetBounds(visualObject, out var bounds))
            {
                // Viewport coordinates run from 0 to 1 across the camera; the min and max corners
                // of the world bounds are projected directly.
                var min = (Vector2)_mapHolder.CameraBehaviour.Camera.Camera.WorldToViewportPoint(bounds.min);
                var max = (Vector2)_mapHolder.CameraBehaviour.Camera.Camera.WorldToViewportPoint(bounds.max);
                rect.min = min;
                rect.max = max;
            }

            return true;
        }

        /// <summary>
        /// Projects the bounds corners at z 0 and builds the rect from bottom-left to top-right;
        /// for example, bl (0.2, 0.3) and tr (0.5, 0.7) give x 0.2, y 0.3, width 0.3 and height
        /// 0.4.
        /// </summary>
        public Rect BoundsToViewportRect(UnityEngine.Camera camera, Bounds bounds)
        {
            var bl = camera.WorldToViewportPoint(new Vector3(bounds.min.x, bounds.min.y, 0));
            var tr = camera.WorldToViewportPoint(new Vector3(bounds.max.x, bounds.max.y, 0));

            return new Rect(bl.x, bl.y, tr.x - bl.x, tr.y - bl.y);
        }

        public void Clear()
        {
            // Iterates over a copy because Destroy removes items from _list during the loop, and
            // changing a List inside its own foreach throws.
            foreach (var obj in _list.ToArray())
            {
                Destroy(obj,false);
            }        
            
            _list.Clear();
        }
    }
}
