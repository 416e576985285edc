using UnityEngine;

namespace UI.Common.Module
{
    public class UIModule : MonoBehaviour
    {
        [System.NonSerialized] public string InstanceID;
        
        public virtual void Initialize(GameSession session, ModuleInjection injection)
        {
        }
    }
}
