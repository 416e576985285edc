/*
 * Root of the editor menu. It holds the toolbars and panels as serialized references. Initialize
 * passes one editor first to itself and then to each of them. Every referenced element must be
 * assigned in the scene, since Initialize calls each one without a null check.
 */
using Expeditions.EditorMenu.Analyzer;
using Expeditions.EditorMenu.Palette;

namespace Expeditions.EditorMenu
{
    public class EEEditorMenu : EEEditorElement
    {
        public EEActionsToolbar ActionsToolbar;
        public EEPaletteToolbar PaletteToolbar;
        public EEToolsToolbar ToolsToolbar;
        public EEAnalyzerToolbar AnalyzerToolbar;

        public EEObjectSettingsPanel ObjectSettingsPanel;
        public EESettingsPanel SettingsPanel;
        public EETilesMetaPanel TilesMetaPanel;

        public override void Initialize(Tools.EEEditor editor)
        {
            base.Initialize(editor);

            ActionsToolbar.Initialize(editor);
            PaletteToolbar.Initialize(editor);
            ToolsToolbar.Initialize(editor);
            AnalyzerToolbar.Initialize(editor);
            ObjectSettingsPanel.Initialize(editor);
            SettingsPanel.Initialize(editor);
            TilesMetaPanel.Initialize(editor);
        }
    }
}
