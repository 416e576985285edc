using System;
using System.Collections.Generic;
using Expeditions.Managers;
using Expeditions.Map.Events;

namespace Expeditions.Map.Dynamite
{
    /// <summary>The map objects highlighted as selected; every change is sent as ObjectSelectionStateChanged.</summary>
    public class Selection : IDisposable
    {
        private readonly ExpeditionSession _expeditionSession;
        private readonly ObjectSelectionStateChanged.SelectionType _type;
        private readonly List<EEMapObject> _selected = new List<EEMapObject>();

        public Selection(ExpeditionSession expeditionSession, ObjectSelectionStateChanged.SelectionType type)
        {
            _expeditionSession = expeditionSession;
            _type = type;
        }

        public void Add(EEMapObject mapObject)
        {
            if (mapObject == null || _selected.Contains(mapObject)) return;
            _selected.Add(mapObject);
            Send(mapObject, true);
        }

        public void Add(IEnumerable<EEMapObject> mapObjects)
        {
            foreach (var mapObject in mapObjects)
            {
                Add(mapObject);
            }
        }

        public void Remove(EEMapObject mapObject)
        {
            if (mapObject == null || !_selected.Remove(mapObject)) return;
            Send(mapObject, false);
        }

        public void Remove(IEnumerable<EEMapObject> mapObjects)
        {
            foreach (var mapObject in new List<EEMapObject>(mapObjects))
            {
                Remove(mapObject);
            }
        }

        public void UpdateSelection(List<EEMapObject> mapObjects)
        {
            Remove(_selected.FindAll(o => !mapObjects.Contains(o)));
            mapObjects.ForEach(Add);
        }

        public void Deselect()
        {
            Remove(_selected);
        }

        public void Dispose()
        {
            Deselect();
        }

        private void Send(EEMapObject mapObject, bool state)
        {
            _expeditionSession.SendEvent(new ObjectSelectionStateChanged(mapObject, state, _type, true));
        }
    }
}
