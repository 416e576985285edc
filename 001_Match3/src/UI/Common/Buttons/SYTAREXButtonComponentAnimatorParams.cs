/*
 * Pairs a ScriptableObject asset that holds a Breathing flag with a button module. Each time the
 * module is enabled, it copies that flag into the "Breathing" bool of the Animator on the button's
 * Selectable. The module does nothing when no asset is assigned or the Selectable has no animator.
 */
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.Fields;
using Weldavo.Core.Pool;
using Weldavo.Core.ScriptableObject;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.Buttons
{
    [CreateAssetMenu(menuName = "SYTAREX/UI/SYTAREXButtonComponentAnimatorParams", fileName = "SYTAREXButtonComponentAnimatorParams")]
    public class SYTAREXButtonComponentAnimatorParams : SelectableScriptableObject
    {
        public bool Breathing = false;
    }

    public class SYTAREXButtonComponentAnimatorParamsModule : ButtonComponentModule
    {
        public SYTAREXButtonComponentAnimatorParams Params;

        private Animator _animator;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            if (Params == null)
            {
                return;
            }

            // Reaches through the proxy to the Unity Selectable behind the button and uses its
            // animator.
            _animator = ((Selectable) ButtonComponentProxy.Get<IButtonComponentProxy>().GetButtonComponent().GetButton()).animator;

            if (_animator == null)
            {
                return;
            }
            
            _animator.SetBool("Breathing", Params.Breathing);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
