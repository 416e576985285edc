/*
 * Builds the sector views from element models through the ListView base. For each model, the
 * source getter picks the icon object whose name equals the model's icon id. The per-item callback
 * then localizes the model's text as a time and passes it to the view, which hides the label when
 * the result is empty. The icon list is filled in the inspector.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Welrafen.MCMU.Managers.LocaleManager;
using UnityEngine;

namespace UI.FortuneWheelUI
{
    public class FortuneWheelElementsViewBase : ListView<FortuneWheelElementIconView>
    {
        public List<GameObject> Icons = new List<GameObject>();

        private GameObject GetIcon(string id)
        {
            // Find returns the first object with a matching name, so with duplicate names the
            // earlier entry wins. With no match it returns null.
            return Icons.Find(o => o.name.Equals(id));
        }

        public void Set(List<FortuneWheelElement> models)
        {
            Set(models, this.SourceGetter, (element, i, view) =>
            {
                string text = element.Text.LocalizeAsTime();
                view.SetText(text);
            });
        }

        private MonoBehaviour SourceGetter(object model)
        {
            string id = (model as FortuneWheelElement).Icon;
            GameObject icon = GetIcon(id);
            if (icon == null)
            {
                Debug.LogErrorFormat("Fortune wheel icon is null with id {0}", id);
            }
            return icon.GetComponent<MonoBehaviour>();
        }
    }
}
