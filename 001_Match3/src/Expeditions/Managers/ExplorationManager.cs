/*
 * Holds the current exploration state of the map and reports how it changes. ObjectsInitialized
 * builds the first Exploration and announces it with ExplorationInitialized. After that, a despawn
 * that touches the main layer, or a completed object, triggers a full rebuild that is compared
 * with the previous state. A non-empty difference is sent as ExplorationChanged, and in the editor
 * the new state is also painted onto the map's gizmo grids.
 */
using Weldavo.Core.Extensions;

namespace Expeditions.Managers
{
    public class ExplorationManager : ExpeditionManagerBase
    {
        private ExpeditionSession _expeditionSession;
        /// <summary>
        /// Replaced by a new instance on every recalculation, so anyone still holding the old
        /// instance does not see later updates from this class.
        /// </summary>
        public Map.Exploration.Exploration Current;
        /// <summary>
        /// Difference between the previous and the new exploration, taken during the last
        /// recalculation.
        /// </summary>
        private Map.Exploration.ExplorationDelta _delta;

        public ExplorationManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
        }

        public void Init()
        {
        }

        public override bool OnEvent(Map.Events.ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case Map.Events.DespawnObjects despawnObjects:
                    // A despawn with no element on the main layer does not trigger a rebuild.
                    if (despawnObjects.Elements.Any(o => o.MapLayer == Map.MapLayer.Main))
                    {
                        Recalculate();
                    }

                    break;

                case Map.Events.ObjectStateChanged objectStateChanged:
                    if (!objectStateChanged.Completed)
                    {
                        break;
                    }

                    Recalculate();

                    break;

                case Map.Events.ObjectsInitialized objectsInitialized:
                    Initialize(objectsInitialized);

                    break;
            }

            return true;
        }

        public override void Dispose()
        {
            _expeditionSession = null;
            Current = null;
            _delta = null;
        }

        private void Initialize(Map.Events.ObjectsInitialized objectsInitialized)
        {
            // Takes available objects from the event itself, whereas Recalculate reads them from
            // the objects manager.
            Current = new Map.Exploration.Exploration(
                _expeditionSession.ObjectsManager.CurrentObjects,
                objectsInitialized.AvailableObjects,
                new Map.Exploration.StandardExplorationVisibility(_expeditionSession.ExpeditionModel.BuildingObjects));
            // Execute runs before the exploration is placed in the event, so listeners receive a
            // fully computed state.
            Current.Execute();
            _expeditionSession.SendEvent(new Map.Events.ExplorationInitialized(Current));
        }

        private void Colorize()
        {
            // Gizmo colouring happens only in the editor; in a player build this returns before
            // touching the map view.
            if (!UnityEngine.Application.isEditor)
            {
                return;
            }

            // The gizmo grids are built on first use from the session's map data.
            if (!_expeditionSession.MapView.GizmosGrid.IsInitialized)
            {
                _expeditionSession.MapView.InitGizmosGrids(_expeditionSession.MapData);
            }

            Current.ColorizeOccupied(_expeditionSession.MapView.GizmosGrid);
            Current.Colorize(_expeditionSession.MapView.GizmosGridBig);
        }

        private void Recalculate()
        {
            var current = new Map.Exploration.Exploration(
                _expeditionSession.ObjectsManager.CurrentObjects,
                _expeditionSession.ObjectsManager.AvailableObjects,
                new Map.Exploration.StandardExplorationVisibility(_expeditionSession.ExpeditionModel.BuildingObjects));
            current.Execute();

            // The diff is taken against the previous Current, so Current may only be replaced
            // after this line.
            _delta = new Map.Exploration.ExplorationDeltaCalculator(Current, current).Execute();

            Current = current;

            // When nothing changed there is no event and no recolouring, but Current has still
            // been swapped to the new instance.
            if (!_delta.List.Any())
            {
                return;
            }

            _expeditionSession.SendEvent(new Map.Events.ExplorationChanged(current, _delta));

            // Colouring runs after listeners have received the change.
            Colorize();
        }
    }
}
