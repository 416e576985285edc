/*
 * ScriptableObject base with an empty virtual OnValidate that subclasses extend.
 */
namespace Weldavo.Core.ScriptableObject
{
    public class SelectableScriptableObject : UnityEngine.ScriptableObject
    {
        public virtual void OnValidate()
        {
        }
    }
}
