/*
 * Settings panel with two input fields; it only stores the editor and starts hidden.
 */
using TMPro;

namespace Expeditions.EditorMenu
{
    public class EESettingsPanel : EEEditorElement
    {
        public TMP_InputField _x, _y;
        
        public override void Initialize(Tools.EEEditor editor)
        {
            base.Initialize(editor);
            gameObject.SetActive(false);
        }
    }
}
