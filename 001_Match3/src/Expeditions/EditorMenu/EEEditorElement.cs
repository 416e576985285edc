/*
 * Base UI element that keeps the shared editor passed to Initialize.
 */
namespace Expeditions.EditorMenu
{
    public class EEEditorElement : UiBase
    {
        protected Expeditions.Tools.EEEditor Editor;

        public virtual void Initialize(Expeditions.Tools.EEEditor editor)
        {
            Editor = editor;
        }
    }
}
