/*
 * Runs a select-then-open flow for chest map objects. A chest whose requirement count is zero
 * opens on its first click through a UseObject event. Any other chest is first selected: it gets a
 * Stars widget labelled with its requirement count and is added to a Standard Selection. Clicking
 * that same chest again deselects it and sends UseObject. Clicking a non-chest object, or input
 * that hits no object, clears the selection. _selected holds at most one chest, and TryDeselect is
 * the one place that hides its widget and clears the Selection.
 */
using Expeditions.Map;
using Expeditions.Map.Dynamite;
using Expeditions.Map.Events;
using Expeditions.Palette;
using LoadableContent.Expeditions.UI.WidgetsScreen;
using UnityEngine;

namespace Expeditions.Managers
{
    public class ChestsManager : ExpeditionManagerBase
    {
        #region Fields
        private EEMapObject _selected;
        private ExpeditionSession _expeditionSession;
        private Selection _selection;
        #endregion

        #region Ctor
        public ChestsManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
            _selection = new Selection(expeditionSession, ObjectSelectionStateChanged.SelectionType.Standard);
        }
        #endregion
        
        #region Expedition event overrides
        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                // Both alternatives require ObjectClicked to be false, so any input that hit no
                // object deselects, whatever MissClicked is.
                case OnInput input when (input.MissClicked && !input.ObjectClicked) || (!input.MissClicked && !input.ObjectClicked):
                    TryDeselect();
                    break;
                
                case ClickObject click when click.MapObject.Specific != ObjectSpecificType.Chest:
                    TryDeselect();
                    break;
                
                // Reached only after the non-chest case fails, so a second click on the selected
                // chest opens it.
                case ClickObject click when _selected == click.MapObject:
                    TryDeselect();
                    _expeditionSession.SendEvent(new UseObject(click.MapObject));
                    break;
                
                // A click on a different chest clears the earlier selection first, which keeps at
                // most one chest selected.
                case ClickObject click:
                    if (_selected != null)
                        TryDeselect();
                    
                    if (IsSimpleChest(click.MapObject))
                    {
                        TryDeselect();
                        _expeditionSession.SendEvent(new UseObject(click.MapObject));
                    }
                    else
                        Select(click);
                    
                    break;
            }

            return true;
        }

        public override void Dispose()
        {
            _selected = null;
            _expeditionSession = null;
            _selection.Dispose();
            _selection = null;
        }

        #endregion

        #region Helper methods

        private void Select(ClickObject clickObject)
        {
            _selected = clickObject.MapObject;
            ShowChestWidget(clickObject.MapObject);
            
            _selection.Add(clickObject.MapObject);
        }

        private void TryDeselect()
        {
            if (_selected == null)
                return;
            
            // The widget is addressed by the chest's Uid and the Stars type, the same pair
            // ShowChestWidget uses.
            _expeditionSession.SendEvent(new HideWidget(_selected.Uid, WidgetType.Stars));
            _selection.Deselect();
            
            _selected = null;
        }

        /// <summary>
        /// Missing chest data is logged and counts as not simple, so such a chest takes the Select
        /// path.
        /// </summary>
        private bool IsSimpleChest(EEMapObject mapObject)
        {
            var element = _expeditionSession.MapResources.Chests.Get(mapObject);
            if(element == null)
                Debug.LogError($"There is no data for {mapObject}");
                
            return element != null 
                   && element.RequirementCount == 0;
        }
        
        private void ShowChestWidget(EEMapObject mapObject)
        {
            var element = _expeditionSession.MapResources.Chests.Get(mapObject);
            if(element == null)
                Debug.LogError($"There is no data for {mapObject}");
                
            // Without data the label falls back to the Id, and the widget is still shown, because
            // the early return below needs the data to be present.
            var label = element != null ? element.RequirementCount.ToString() : $"Id={mapObject.Id}";
            // Do show widget only if chest should be opened several times
            if (element != null && element.RequirementCount <= 0)
                return;

            _expeditionSession.SendEvent(new ShowWidget(mapObject.Uid, mapObject, mapObject.Position, WidgetType.Stars));
            _expeditionSession.SendEvent(new SetWidgetState(mapObject.Uid, WidgetType.Stars, true, label));
        }
        #endregion

        public void Init()
        {
        }
    }
}
