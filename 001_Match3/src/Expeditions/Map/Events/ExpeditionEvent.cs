/*
 * Defines the payload types passed around the expedition map. One is EnergyEvent, built on the
 * string-typed Event base; the rest derive from the empty ExpeditionEvent base. Each payload
 * copies its constructor arguments into get-only properties and does nothing else, so a sender
 * builds one instance and receivers only read it. Lists and sequences are stored by reference, not
 * copied, so a change the sender makes after construction is visible to every receiver. The one
 * class with logic is AnimateGiveResources.ResourcesContainer, which tallies reward icons per icon
 * name with a cap and later flattens them into one entry per icon instance.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Events;
using Expeditions.Map.Dynamite;
using Expeditions.Map.Exploration;
using Expeditions.Palette;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using UnityEngine;
using ExpeditionResource = LoadableContent.Expeditions.Resources.ExpeditionResource;

namespace Expeditions.Map.Events
{
    /// <summary>
    /// Unlike the classes below, this derives from Event and is identified by a type string given
    /// to the base constructor. SPEND is one such string.
    /// </summary>
    public class EnergyEvent : Event
    {
        public const string SPEND = "EnergyEvent.SPEND";

        public EnergyEvent(string type) : base(type)
        {
        }
    }

    /// <summary>
    /// Shared base type for every expedition payload below. It carries no data of its own, so a
    /// receiver must check the concrete type to read anything.
    /// </summary>
    public abstract class ExpeditionEvent
    {
    }

    /// <summary>
    /// Signal with no payload; the event's type is the whole message.
    /// </summary>
    public class CameraMoved : ExpeditionEvent
    {
    }

    /// <summary>
    /// Reports one map object moving between two MapObjectStateType values. Animate tells the
    /// receiver whether to play the transition or apply it at once.
    /// </summary>
    public class ObjectAvailableStateChanged : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }
        public MapObjectStateType FromState { get; }
        public MapObjectStateType ToState { get; }
        public bool Animate { get; }

        public ObjectAvailableStateChanged(EEMapObject mapObject, MapObjectStateType fromState, MapObjectStateType toState, bool animate)
        {
            MapObject = mapObject;
            FromState = fromState;
            ToState = toState;
            Animate = animate;
        }
    }

    /// <summary>
    /// Reports a MapObjectState for one object, together with a Completed flag and an Animate flag,
    /// all passed through unchanged.
    /// </summary>
    public class ObjectStateChanged : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }
        public MapObjectState State { get; }
        public bool Completed { get; }
        public bool Animate { get; }

        public ObjectStateChanged(EEMapObject mapObject, MapObjectState state, bool completed, bool animate)
        {
            MapObject = mapObject;
            State = state;
            Completed = completed;
            Animate = animate;
        }
    }

    /// <summary>
    /// Asks for one or more map objects to be spawned; Animate chooses an animated or an instant
    /// spawn.
    /// </summary>
    public class SpawnObjects : ExpeditionEvent
    {
        public IEnumerable<EEMapObject> Elements { get; }
        public bool Animate { get; }

        public SpawnObjects(IEnumerable<EEMapObject> elements, bool animate)
        {
            Elements = elements;
            Animate = animate;
        }

        /// <summary>
        /// Single-object form that wraps the object in a new one-element List, so receivers always
        /// see a sequence.
        /// </summary>
        public SpawnObjects(EEMapObject obj, bool animate) : this(new List<EEMapObject> { obj }, animate)
        {
        }
    }

    /// <summary>
    /// Counterpart of SpawnObjects for removing objects, with the same single-object convenience
    /// constructor.
    /// </summary>
    public class DespawnObjects : ExpeditionEvent
    {
        public IEnumerable<EEMapObject> Elements { get; }
        public bool Animate { get; }

        public DespawnObjects(IEnumerable<EEMapObject> elements, bool animate)
        {
            Elements = elements;
            Animate = animate;
        }

        public DespawnObjects(EEMapObject obj, bool animate) : this(new List<EEMapObject> { obj }, animate)
        {
        }
    }

    /// <summary>
    /// Moves one object between two grid positions. ChangeTransformPosition defaults to true, so
    /// callers that want only the grid data updated must pass false explicitly.
    /// </summary>
    public class RelocateObject : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }
        public GridPosition FromPosition { get; }
        public GridPosition ToPosition { get; }
        public bool ChangeTransformPosition { get; }

        public RelocateObject(EEMapObject mapObject, GridPosition fromPosition, GridPosition toPosition, bool changeTransformPosition = true)
        {
            MapObject = mapObject;
            FromPosition = fromPosition;
            ToPosition = toPosition;
            ChangeTransformPosition = changeTransformPosition;
        }
    }

    /// <summary>
    /// Follow-up to SpawnObjects carrying the same elements and Animate flag.
    /// DespawnObjectsComplete below mirrors it for despawning.
    /// </summary>
    public class SpawnObjectsComplete : ExpeditionEvent
    {
        public IEnumerable<EEMapObject> Elements { get; }
        public bool Animate { get; }

        public SpawnObjectsComplete(IEnumerable<EEMapObject> elements, bool animate)
        {
            Elements = elements;
            Animate = animate;
        }
    }

    public class DespawnObjectsComplete : ExpeditionEvent
    {
        public IEnumerable<EEMapObject> Elements { get; }
        public bool Animate { get; }

        public DespawnObjectsComplete(IEnumerable<EEMapObject> elements, bool animate)
        {
            Elements = elements;
            Animate = animate;
        }
    }

    /// <summary>
    /// Carries the single map object being used; no further options.
    /// </summary>
    internal class UseObject : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }

        public UseObject(EEMapObject mapObject)
        {
            MapObject = mapObject;
        }
    }

    /// <summary>
    /// ByUser separates a click made by the player from one raised in code for the same object.
    /// </summary>
    internal class ClickObject : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }
        public bool ByUser { get; }

        public ClickObject(EEMapObject mapObject, bool byUser)
        {
            MapObject = mapObject;
            ByUser = byUser;
        }
    }
    
    /// <summary>
    /// Energy, dynamite type and destruction list are stored as given. Dynamite.Dynamite is written
    /// out because, inside Expeditions.Map, the bare name Dynamite resolves to the namespace rather
    /// than the type.
    /// </summary>
    internal class DynamiteObjects : ExpeditionEvent
    {
        public int Energy { get; }
        public DynamiteType Type { get; }
        public List<Dynamite.Dynamite.Destruction> Elements { get; }
        
        public DynamiteObjects(int energy, DynamiteType type, List<Dynamite.Dynamite.Destruction> elements)
        {
            Energy = energy;
            Type = type;
            Elements = elements;
        }
    }

    /// <summary>
    /// Pairs the object with the list of ResourceValue entries that were spent on it.
    /// </summary>
    public class SpendResourcesCompleted : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }
        public List<ResourceValue> Resources { get; }

        public SpendResourcesCompleted(EEMapObject mapObject, List<ResourceValue> resources)
        {
            MapObject = mapObject;
            Resources = resources;
        }
    }

    /// <summary>
    /// Grants resources for a map object. Source is a free string passed along unchanged for
    /// whoever handles the grant.
    /// </summary>
    public class GiveResources : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }
        public List<ResourceValue> Resources { get; }
        public string Source { get; }

        public GiveResources(EEMapObject mapObject, List<ResourceValue> resources, string source)
        {
            MapObject = mapObject;
            Resources = resources;
            Source = source;
        }

        /// <summary>
        /// Single-resource form; it wraps the value in a list created with capacity 1.
        /// </summary>
        public GiveResources(EEMapObject mapObject, ResourceValue resource, string source)
            : this(mapObject, new List<ResourceValue>(1) { resource }, source)
        {
        }
    }

    /// <summary>
    /// Requests the reward fly-out animation for an object. The icons to show are gathered in the
    /// nested ResourcesContainer.
    /// </summary>
    public class AnimateGiveResources : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }
        public ResourcesContainer Container { get; }

        public AnimateGiveResources(EEMapObject mapObject, ResourcesContainer container)
        {
            MapObject = mapObject;
            Container = container;
        }

        /// <summary>
        /// Accumulates icon counts before an animation. Append adds to a per-icon tally with a cap,
        /// Any reports whether anything was appended, and Export flattens the tallies into one
        /// entry per icon.
        /// </summary>
        public class ResourcesContainer
        {
            /// <summary>
            /// Keyed by icon name. The value holds the resource type name and how many copies of
            /// that icon to show.
            /// </summary>
            public Dictionary<string, Tuple<string, int>> Icons = new Dictionary<string, Tuple<string, int>>();
            private int _count;

            /// <summary>
            /// Looks only at the running counter, not at Icons, so it reflects every count passed
            /// to Append, including counts the cap cut off.
            /// </summary>
            public bool Any()
            {
                return _count > 0;
            }

            /// <summary>
            /// Energy is capped at 10 icons per icon name; every other ExpeditionResource is
            /// effectively uncapped through int.MaxValue.
            /// </summary>
            public void Append(ExpeditionResource resource, string icon, int count)
            {
                if (resource == ExpeditionResource.Energy)
                {
                    Append(resource.ToString(), icon, count, 10);
                }
                else
                {
                    Append(resource.ToString(), icon, count, int.MaxValue);
                }

                _count += count;
            }

            /// <summary>
            /// Reward icons always use a cap of 10, and count defaults to a single icon.
            /// </summary>
            public void Append(RewardType resource, string icon, int count = 1)
            {
                Append(resource.ToString(), icon, count, 10);
                _count += count;
            }

            /// <summary>
            /// The first time an icon is seen, an entry with count 0 is created. The new count is
            /// added and the sum clamped to the range 0..max. The stored type name is replaced by
            /// the latest caller's, so two types sharing one icon end up under the last type.
            /// Example: appending Energy with count 7 twice gives 7, then 14 clamped to 10.
            /// </summary>
            private void Append(string type, string icon, int count, int max)
            {
                if (!Icons.ContainsKey(icon))
                {
                    Icons.Add(icon, new Tuple<string, int>(type, 0));
                }

                var granted = Icons[icon].Item2;
                var newCount = granted + count;
                // The lower bound 0 also means a negative count can reduce a tally but never push
                // it below zero.
                newCount = Mathf.Clamp(newCount, 0, max);
                Icons[icon] = new Tuple<string, int>(type, newCount);

                _count += count;
            }

            /// <summary>
            /// Builds a fresh list on each call, so Export can be called repeatedly without
            /// changing the container.
            /// </summary>
            public List<Tuple<string, string>> Export()
            {
                var resources = new List<Tuple<string, string>>();
                AddIcons(resources);
                return resources;
            }

            /// <summary>
            /// Expands every icon into as many (icon, type name) tuples as its count. For example,
            /// an icon holding type Gold with count 3 yields three identical tuples. Icons with
            /// count 0 add nothing, and the order follows the dictionary's enumeration.
            /// </summary>
            private void AddIcons(List<Tuple<string, string>> resources)
            {
                foreach (var pair in Icons)
                {
                    var count = pair.Value.Item2;

                    for (var i = 0; i < count; i++)
                    {
                        resources.Add(new Tuple<string, string>(pair.Key, pair.Value.Item1));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Signal with no payload.
    /// </summary>
    public class ResourceFlyAnimationFinished : ExpeditionEvent
    {
    }

    /// <summary>
    /// Asks for a star animation of Count stars at the given object; AnimateStarsFinished carries
    /// the same object back.
    /// </summary>
    public class AnimateStars : ExpeditionEvent
    {
        public AnimateStars(EEMapObject mapObject, int count)
        {
            MapObject = mapObject;
            Count = count;
        }

        public EEMapObject MapObject { get; }
        public int Count { get; }
    }

    public class AnimateStarsFinished : ExpeditionEvent
    {
        public AnimateStarsFinished(EEMapObject mapObject)
        {
            MapObject = mapObject;
        }

        public EEMapObject MapObject { get; }
    }

    /// <summary>
    /// Carries a batch of objects in one list rather than one event per object.
    /// </summary>
    internal class CompleteObjects : ExpeditionEvent
    {
        public List<EEMapObject> MapObjects { get; }

        public CompleteObjects(List<EEMapObject> mapObjects)
        {
            MapObjects = mapObjects;
        }
    }

    /// <summary>
    /// Names the single object for which completion did not go through.
    /// </summary>
    internal class CompleteObjectFailed : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }

        public CompleteObjectFailed(EEMapObject mapObject)
        {
            MapObject = mapObject;
        }
    }

    /// <summary>
    /// Signal with no payload.
    /// </summary>
    internal class UseEnergyFailed : ExpeditionEvent
    {
    }

    /// <summary>
    /// Passes two integers, Value and Consumed, unchanged.
    /// </summary>
    internal class EnergyConsumed : ExpeditionEvent
    {
        public int Value { get; }
        public int Consumed { get; }

        public EnergyConsumed(int value, int consumed)
        {
            Value = value;
            Consumed = consumed;
        }
    }

    /// <summary>
    /// Input report: the grid element under the input, or whatever the sender passes, plus two
    /// flags separating a missed click from a click on an object.
    /// </summary>
    internal class OnInput : ExpeditionEvent
    {
        public IGridElement GridElement { get; }
        public bool MissClicked { get; }
        public bool ObjectClicked { get; }

        public OnInput(IGridElement gridElement, bool missClicked, bool objectClicked)
        {
            GridElement = gridElement;
            MissClicked = missClicked;
            ObjectClicked = objectClicked;
        }
    }

    /// <summary>
    /// Bundles the whole Exploration with an ExplorationDelta listing per-position state changes. A
    /// receiver can apply only the changes instead of rereading the full mask.
    /// </summary>
    public class ExplorationChanged : ExpeditionEvent
    {
        /// <summary>
        /// Fully qualified because, inside Expeditions.Map, the bare name Exploration resolves to
        /// the namespace rather than the class.
        /// </summary>
        public Map.Exploration.Exploration Exploration { get; }
        public ExplorationDelta Delta { get; }

        public ExplorationChanged(Map.Exploration.Exploration exploration, ExplorationDelta delta)
        {
            Exploration = exploration;
            Delta = delta;
        }
    }

    /// <summary>
    /// Carries the list of objects that are available once initialisation is done.
    /// </summary>
    public class ObjectsInitialized : ExpeditionEvent
    {
        public List<EEMapObject> AvailableObjects { get; }

        public ObjectsInitialized(List<EEMapObject> availableObjects)
        {
            AvailableObjects = availableObjects;
        }
    }

    /// <summary>
    /// Sent with the computed Exploration, whose Mask and MaskFull the receiver can read directly.
    /// </summary>
    public class ExplorationInitialized : ExpeditionEvent
    {
        public Map.Exploration.Exploration Exploration { get; }

        public ExplorationInitialized(Map.Exploration.Exploration exploration)
        {
            Exploration = exploration;
        }
    }

    public class MapVisualChanged : ExpeditionEvent
    {
    }

    /// <summary>
    /// State switches selection on or off. Selection picks the standard look or the SubVisible
    /// variant, and UseScale is a further flag passed to the receiver.
    /// </summary>
    public class ObjectSelectionStateChanged : ExpeditionEvent
    {
        public enum SelectionType
        {
            Standard,
            SubVisible
        }
        public EEMapObject MapObject { get; }
        public bool State { get; }
        public SelectionType Selection { get; }
        public bool UseScale { get; }
        public ObjectSelectionStateChanged(EEMapObject mapObject, bool state, SelectionType selection, bool useScale)
        {
            MapObject = mapObject;
            State = state;
            Selection = selection;
            UseScale = useScale;
        }
    }

    /// <summary>
    /// Names a resource kind together with the grid position where it is.
    /// </summary>
    public class FindResource : ExpeditionEvent
    {
        public ExpeditionResource Resource { get; }
        public GridPosition Position { get; }
        
        public FindResource(ExpeditionResource resource, GridPosition position)
        {
            Resource = resource;
            Position = position;
        }
    }

    /// <summary>
    /// Search request that can be keyed three ways. The constructor used decides which key is set:
    /// Position stays null unless the position constructor is used, ObjectId stays null unless the
    /// id constructor is used, and BrushHash keeps -1 unless the hash constructor is used.
    /// </summary>
    public class FindObject : ExpeditionEvent
    {
        public GridPosition? Position { get; }
        public string ObjectId { get; }
        public bool ForceShowWidget { get; }
        public bool Multiple { get; }
        
        /// <summary>
        /// -1 serves as the marker for "no brush hash given".
        /// </summary>
        public int BrushHash { get; } = -1;
        
        public FindObject(GridPosition? position, bool multiple, bool forceShowWidget = false)
        {
            Position = position;
            Multiple = multiple;
            ForceShowWidget = forceShowWidget;
        }
        
        public FindObject(string objectId, bool multiple, bool forceShowWidget = false)
        {
            ObjectId = objectId;
            Multiple = multiple;
            ForceShowWidget = forceShowWidget;
        }
        
        public FindObject(int brushHash, bool multiple, bool forceShowWidget = false)
        {
            BrushHash = brushHash;
            Multiple = multiple;
            ForceShowWidget = forceShowWidget;
        }
    }

    public class FindCell : ExpeditionEvent
    {
        public GridPosition Position { get; }
        
        public FindCell(GridPosition position)
        {
            Position = position;
        }
    }

    /// <summary>
    /// Result of a search. ForceShowWidget and ForceNotShowWidget are independent flags, and both
    /// default to false.
    /// </summary>
    public class FindObjectComplete : ExpeditionEvent
    {
        public List<EEMapObject> MapObjects { get; }
        public bool ForceShowWidget { get; }
        public bool ForceNotShowWidget { get; }
        
        public FindObjectComplete(List<EEMapObject> mapObjects, bool forceShowWidget = false, bool forceNotShowWidget = false)
        {
            MapObjects = mapObjects;
            ForceShowWidget = forceShowWidget;
            ForceNotShowWidget = forceNotShowWidget;
        }
    }

    /// <summary>
    /// Reports a cell position together with whether it is visible.
    /// </summary>
    public class FindCellComplete : ExpeditionEvent
    {
        public GridPosition Position { get; }
        public bool IsVisible { get; }
        
        public FindCellComplete(GridPosition position, bool isVisible)
        {
            Position = position;
            IsVisible = isVisible;
        }
    }
    
    /// <summary>
    /// WidgetUid identifies the widget instance; HideWidget and SetWidgetState below refer to the
    /// same id together with the widget type.
    /// </summary>
    public class ShowWidget : ExpeditionEvent
    {
        public int WidgetUid { get; }
        public EEMapObject MapObject { get; }
        public GridPosition Position { get; }
        public LoadableContent.Expeditions.UI.WidgetsScreen.WidgetType WidgetType { get; }
        
        public ShowWidget(int widgetUid, EEMapObject mapObject, GridPosition position, LoadableContent.Expeditions.UI.WidgetsScreen.WidgetType widgetType)
        {
            WidgetUid = widgetUid;
            MapObject = mapObject;
            Position = position;
            WidgetType = widgetType;
        }
    }

    public class HideWidget : ExpeditionEvent
    {
        public int WidgetUid { get; }
        public LoadableContent.Expeditions.UI.WidgetsScreen.WidgetType WidgetType { get; }
        
        public HideWidget(int widgetUid, LoadableContent.Expeditions.UI.WidgetsScreen.WidgetType widgetType)
        {
            WidgetUid = widgetUid;
            WidgetType = widgetType;
        }
    }

    public class SetWidgetState : ExpeditionEvent
    {
        public int WidgetUid { get; }
        public LoadableContent.Expeditions.UI.WidgetsScreen.WidgetType WidgetType { get;}
        public bool Active { get; }
        /// <summary>
        /// Free text for the widget, passed through unchanged alongside the Active flag.
        /// </summary>
        public string Value { get; }
        
        public SetWidgetState(int widgetUid, LoadableContent.Expeditions.UI.WidgetsScreen.WidgetType widgetType, bool active, string value)
        {
            WidgetUid = widgetUid;
            WidgetType = widgetType;
            Active = active;
            Value = value;
        }
    }

    /// <summary>
    /// Places the camera at a position; CameraMoveToPosition below names a target for a move
    /// instead.
    /// </summary>
    public class CameraSetPosition : ExpeditionEvent
    {
        public GridPosition Position { get; }

        public CameraSetPosition(GridPosition position)
        {
            Position = position;
        }
    }

    public class CameraMoveToPosition : ExpeditionEvent
    {
        public GridPosition Position { get; }

        public CameraMoveToPosition(GridPosition position)
        {
            Position = position;
        }
    }

    /// <summary>
    /// Carries only the clicked grid position, with no object attached.
    /// </summary>
    internal class CellClicked : ExpeditionEvent
    {
        public GridPosition GridPosition { get; }

        public CellClicked(GridPosition gridPosition)
        {
            GridPosition = gridPosition;
        }
    }

    /// <summary>
    /// Wraps one ExpeditionsSound value.
    /// </summary>
    public class PlaySound : ExpeditionEvent
    {
        public ExpeditionsSound Sound { get; }
        
        public PlaySound(ExpeditionsSound sound)
        {
            Sound = sound;
        }
    }
    
    /// <summary>
    /// This and the following payload-free classes mark the UI lifecycle: a screen initialised,
    /// closed, or a quest animation or widget click finished.
    /// </summary>
    internal class QuestsUIQuestAnimationCompleted : ExpeditionEvent
    {
    }
    
    internal class QuestsUIClosed : ExpeditionEvent
    {
    }
    
    internal class QuestWidgetClicked : ExpeditionEvent
    {
    }
    
    internal class BuildingUIClosed : ExpeditionEvent
    {
    }
    
    internal class BuildingUIInitialized : ExpeditionEvent
    {
    }
    
    internal class ExpeditionsStarsUIInitialized : ExpeditionEvent
    {
    }
    
    internal class ExpeditionsStarsUIClosed : ExpeditionEvent
    {
    }
    
    internal class SelectLevelUIInitialized : ExpeditionEvent
    {
    }
    
    internal class SelectLevelUIClosed : ExpeditionEvent
    {
    }
    
    /// <summary>
    /// Carries the dynamite type whose button was pressed.
    /// </summary>
    internal class DynamiteButtonClicked : ExpeditionEvent
    {
        public DynamiteType Type { get; }

        public DynamiteButtonClicked(DynamiteType type)
        {
            Type = type;
        }
    }
    
    /// <summary>
    /// IsGizmo is passed along to mark whether the created object is a gizmo instance.
    /// </summary>
    internal class DynamiteCreated : ExpeditionEvent
    {
        public DynamiteType Type { get; }
        public EEMapObject MapObject { get; }
        public bool IsGizmo { get; }

        public DynamiteCreated(DynamiteType type, EEMapObject mapObject, bool isGizmo)
        {
            Type = type;
            MapObject = mapObject;
            IsGizmo = isGizmo;
        }
    }
    
    /// <summary>
    /// Names the object for the tutorial hand widget; HideTutorialHandWidget needs no target.
    /// </summary>
    internal class ShowTutorialHandWidget : ExpeditionEvent
    {
        public EEMapObject MapObject { get; }

        public ShowTutorialHandWidget(EEMapObject mapObject)
        {
            MapObject = mapObject;
        }
    }

    internal class HideTutorialHandWidget : ExpeditionEvent
    {
    }
    
    /// <summary>
    /// Payload-free markers for the start and end of a drag.
    /// </summary>
    internal class DragCompleted : ExpeditionEvent
    {
    }
    
    internal class DragBegin : ExpeditionEvent
    {
    }
    
    /// <summary>
    /// Pairs the destroyed dynamite's type with its map object.
    /// </summary>
    internal class DynamiteDestroyed : ExpeditionEvent
    {
        public DynamiteType Type { get; }
        public EEMapObject MapObject { get; }

        public DynamiteDestroyed(DynamiteType type, EEMapObject mapObject)
        {
            Type = type;
            MapObject = mapObject;
        }
    }
}
