/*
 * Panel for editing the Id of a selected map object. Set stores the object, fills the Id field and
 * brush label, and shows the save button only when an object is given. Save writes the field text
 * back to the stored object. The panel starts hidden and resets to no selection whenever it is
 * enabled.
 */
using Expeditions.Map;
using TMPro;
using UnityEngine;

namespace Expeditions.EditorMenu
{
    public class EEObjectSettingsPanel : EEEditorElement
    {
        public TMP_Text BrushLabel;
        public TMP_InputField IdField;
        public GameObject SaveButton;

        private EEMapObject _mapObject;

        public override void Initialize(Tools.EEEditor editor)
        {
            base.Initialize(editor);
            gameObject.SetActive(false);
        }

        [UI.UIAction]
        public void Save()
        {
            string text = IdField.text;
            _mapObject.Id = text;
        }

        public void Set(EEMapObject mapObject)
        {
            SetSaveButton(mapObject != null);
            _mapObject = mapObject;
            IdField.text = mapObject?.Id ?? "";

            if (mapObject != null)
            {
                // The brush is looked up by the object's brush hash. A missing brush still
                // produces a label, with a warning, instead of failing.
                var brush = Editor.MapView.Map.PaletteTable.GetBrush(mapObject.GetBrushHash(false));

                BrushLabel.text = brush == null ? "Set (Brush is null!)" : $"Set ({brush.name})";
            }
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();

            Set(null);
        }

        private void SetSaveButton(bool state) => SaveButton.SetActive(state);
    }
}
