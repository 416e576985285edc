/*
 * Asset, creatable from the editor's asset menu, that stores one TextableData for reuse as shared
 * text-size settings.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Weldavo.Core.ScriptableObject;

namespace Weldavo.Core.ComponentProxy.Common.TextableSettings
{
    [CreateAssetMenu(fileName = "TextableSettings", menuName = "Taldador/Components/TextableSettings")]
    public class TextableSettingsData : SelectableScriptableObject
    {
        public TextableData DataContainer = new TextableData();
    }
}
