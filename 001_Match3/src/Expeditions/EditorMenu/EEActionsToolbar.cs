/*
 * Routes the editor's undo and redo buttons to the map view's command processor. After each undo
 * or redo, it runs a hidden Sort command built from the current grid, map and palette table.
 */
using UnityEngine;

namespace Expeditions.EditorMenu
{
    public class EEActionsToolbar : EEEditorElement
    {
        [UI.UIAction]
        public void OnUndoClick()
        {
            Editor.MapView.CommandProcessor.UndoCommand();
            Editor.MapView.CommandProcessor.DoHiddenCommand(new Commands.Sort(Editor.MapView.Grid, Editor.MapView.Map, Editor.MapView.Map.PaletteTable));
        }

        [UI.UIAction]
        public void OnRedoClick()
        {
            Editor.MapView.CommandProcessor.RedoCommand();
            Editor.MapView.CommandProcessor.DoHiddenCommand(new Commands.Sort(Editor.MapView.Grid, Editor.MapView.Map, Editor.MapView.Map.PaletteTable));
        }

        [UI.UIAction]
        public void OnNewClick()
        {
        }

        [UI.UIAction]
        public void OnSaveSClick()
        {
        }

        [UI.UIAction]
        public void OnSaveAsClick()
        {
        }

        [UI.UIAction]
        public void OnLoadClick()
        {
        }
    }
}
