/*
 * Reacts to expedition events by creating and destroying map widgets on the session's widget
 * screen. Camera moves make the screen update its widgets. Despawns, availability changes, find
 * results and tutorial events are turned into widget changes. Some changes go straight to the
 * screen, and others go out as ShowWidget or HideWidget events through the session. ShowWidget and
 * HideWidget events arriving here are applied to the screen directly. Parallel lists record the
 * uids and types of shown find widgets, so a later find can hide them first.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Map.Events;
using LoadableContent.Expeditions.UI.WidgetsScreen;
using UnityEngine;

namespace Expeditions.Managers
{
    public class WidgetsManager : ExpeditionManagerBase
    {
        private readonly ExpeditionSession _expeditionSession;
        /// <summary>
        /// Uids for cell-find widgets count up from int.MinValue, so the first one issued is
        /// int.MinValue + 1; object widgets use the object's own uid instead.
        /// </summary>
        private int _lastWidgetUid = int.MinValue;
        /// <summary>
        /// Parallel to _currentWidgetTypes: entry i of both lists describes one find widget that
        /// was shown.
        /// </summary>
        private List<int> _currentUid = new List<int>();
        private List<WidgetType> _currentWidgetTypes = new List<WidgetType>();

        public WidgetsManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
        }

        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case CameraMoved _:
                    _expeditionSession.WidgetsScreen.UpdateWidgets();
                    break;

                case ShowWidget showWidget:
                    ShowWidget(showWidget.WidgetUid, showWidget.MapObject, showWidget.Position, showWidget.WidgetType);
                    break;

                case DespawnObjectsComplete despawnObjectsComplete:
                    // Each despawned object's widget type comes from its specific kind: energy for
                    // destructibles, stars for chests and build for both building kinds. Other
                    // kinds have nothing to hide.
                    foreach (EEMapObject mapObject in despawnObjectsComplete.Elements)
                    {
                        switch (mapObject.Specific)
                        {
                            case Palette.ObjectSpecificType.Destructible:
                                _expeditionSession.SendEvent(new HideWidget(mapObject.Uid, WidgetType.Energy));
                                break;
                            case Palette.ObjectSpecificType.Chest:
                                _expeditionSession.SendEvent(new HideWidget(mapObject.Uid, WidgetType.Stars));
                                break;
                            case Palette.ObjectSpecificType.Building:
                            case Palette.ObjectSpecificType.BlockingBuilding:
                                _expeditionSession.SendEvent(new HideWidget(mapObject.Uid, WidgetType.Build));
                                break;
                        }
                    }

                    break;

                case HideWidget hideWidget:
                    HideWidget(hideWidget.WidgetUid, hideWidget.WidgetType);
                    break;

                case ObjectAvailableStateChanged objectAvailableStateChanged:
                    OnObjectAvailableStateChanged(objectAvailableStateChanged);
                    break;

                case SetWidgetState widgetState:
                    OnSetWidgetState(widgetState);
                    break;

                case FindObjectComplete findObjectComplete:
                    OnFindResourceComplete(findObjectComplete);
                    break;
                
                case FindCellComplete findCellComplete:
                    OnFindCellComplete(findCellComplete);
                    break;

                // A miss click, an object click or a click that yields a grid element all destroy
                // the screen's widgets.
                case OnInput { MissClicked: true }:
                case OnInput { ObjectClicked: true }:
                case OnInput { GridElement: { } }:
                    _expeditionSession.WidgetsScreen.DestroyWidgets();
                    break;

                case ShowTutorialHandWidget showTutorialHandWidget:
                    // The tutorial hand reuses the target object's uid and position.
                    ShowWidget(showTutorialHandWidget.MapObject.Uid, showTutorialHandWidget.MapObject,showTutorialHandWidget.MapObject.Position, WidgetType.TutorialHand);
                    break;
                
                case HideTutorialHandWidget hideTutorialHandWidget:
                    HideWidgetsOfType(WidgetType.TutorialHand);
                    break;
            }

            // Returns true whichever event arrives.
            return true;
        }

        private void OnSetWidgetState(SetWidgetState setWidgetState)
        {
            _expeditionSession.WidgetsScreen.SetWidgetState(setWidgetState.WidgetUid, setWidgetState.WidgetType, setWidgetState.Active, setWidgetState.Value);
        }

        private void OnFindCellComplete(FindCellComplete findObjectComplete)
        {
            // Hides the find widgets recorded so far before showing this one.
            CompleteCurrentFindWidget();

            // A cell find gets a fresh counter uid and passes no map object, so only the position
            // places the widget.
            var type = findObjectComplete.IsVisible ? WidgetType.FindAvailable : WidgetType.FindUnavailable;
            Add(GetNextUid, type);
            _expeditionSession.SendEvent(new ShowWidget(_lastWidgetUid, null, findObjectComplete.Position, type));
        }

        private void Add(int uid, WidgetType widgetType)
        {
            _currentWidgetTypes.Add(widgetType);
            _currentUid.Add(uid);
        }

        int GetNextUid => ++_lastWidgetUid;

        private void OnFindResourceComplete(FindObjectComplete findObjectComplete)
        {
            var first = findObjectComplete.MapObjects.FirstOrDefault();
            // No widget is shown when forced off, or, unless forced on, when the first found
            // object is a visible, available destructible. Since && binds tighter than ||,
            // ForceNotShowWidget alone is enough.
            if (findObjectComplete.ForceNotShowWidget || !findObjectComplete.ForceShowWidget &&
                first.Specific == Palette.ObjectSpecificType.Destructible &&
                first.IsVisible &&
                first.State == MapObjectStateType.Available) return;

            CompleteCurrentFindWidget();

            foreach (EEMapObject mapObject in findObjectComplete.MapObjects)
            {
                // Visible objects get the available-find widget and hidden ones the unavailable
                // one, each keyed by the object's own uid.
                var type = mapObject.IsVisible ? WidgetType.FindAvailable : WidgetType.FindUnavailable;
                Add(mapObject.Uid, type);
                _expeditionSession.SendEvent(new ShowWidget(mapObject.Uid, mapObject, mapObject.Position, type));
            }
        }

        private void CompleteCurrentFindWidget()
        {
            // Walked by index because uids and types are stored at matching positions.
            for (int i = 0; i < _currentUid.Count; i++)
            {
                int uid = _currentUid[i];
                WidgetType widgetType = _currentWidgetTypes[i];
                _expeditionSession.SendEvent(new HideWidget(uid, widgetType));
            }
        }

        private void OnObjectAvailableStateChanged(ObjectAvailableStateChanged changed)
        {
            UpdateWidgets(changed);
        }

        private void UpdateWidgets(ObjectAvailableStateChanged changed)
        {
            // Only buildings of either kind react. Becoming available shows a build widget, and
            // moving from available to completed or despawned hides it.
            switch (changed.ToState)
            {
                case MapObjectStateType.Available:
                    switch (changed.MapObject.Specific)
                    {
                        case Palette.ObjectSpecificType.Building:
                        case Palette.ObjectSpecificType.BlockingBuilding:
                            _expeditionSession.SendEvent(
                                new ShowWidget(changed.MapObject.Uid, changed.MapObject, changed.MapObject.Position,
                                    WidgetType.Build)
                            );
                            break;
                    }

                    break;

                case MapObjectStateType.Completed:
                case MapObjectStateType.Despawned:
                    switch (changed.MapObject.Specific)
                    {
                        case Palette.ObjectSpecificType.Building:
                        case Palette.ObjectSpecificType.BlockingBuilding:
                            if (changed.FromState == MapObjectStateType.Available)
                                _expeditionSession.SendEvent(new HideWidget(changed.MapObject.Uid, WidgetType.Build));
                            break;
                    }

                    break;

                case MapObjectStateType.None:
                case MapObjectStateType.SubVisible:
                    break;

                // Any state not listed throws, so a new state value must be handled here.
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void ShowWidget(int uid, EEMapObject mapObject, GridPosition position, WidgetType widgetType)
        {
            // A despawned object logs an error and gets no widget; a null object passes, as cell
            // finds use.
            if (mapObject != null && mapObject.Despawned)
            {
                Debug.LogError($"Show widget for despawned object {mapObject}");
                return;
            }

            var pivot = _expeditionSession.VisualManager.GetWidgetPivot(mapObject, position);
            // The callback runs when the widget is clicked. Energy clicks the object, and build
            // and stars use it. Find widgets do nothing, and any other type throws.
            _expeditionSession.WidgetsScreen.CreateWidget(uid, widgetType, pivot, () =>
            {
                switch (widgetType)
                {
                    case WidgetType.Energy:
                        _expeditionSession.SendEvent(new ClickObject(mapObject, true));
                        break;
                    case WidgetType.Build:
                    case WidgetType.Stars:
                        _expeditionSession.SendEvent(new UseObject(mapObject));
                        break;
                    case WidgetType.FindAvailable:
                    case WidgetType.FindUnavailable:
                        break;
                    default: throw new System.ArgumentOutOfRangeException(nameof(widgetType), widgetType, null);
                }
            });
        }

        private void HideWidget(int widgetUid, WidgetType widgetType)
        {
            _expeditionSession.WidgetsScreen.DestroyWidget(widgetUid, widgetType);
        }

        private void HideWidgetsOfType(WidgetType widgetType)
        {
            // Destroys every widget of the given type that the screen reports.
            _expeditionSession.WidgetsScreen.GetWidgetsOfType(widgetType).Do(widget =>
            {
                _expeditionSession.WidgetsScreen.DestroyWidget(widget);
            });
        }

        public void Init()
        {
        }

        public override void Dispose()
        {
            // Disposal clears the session's widget screen.
            _expeditionSession.WidgetsScreen.Clear();
        }
    }
}
