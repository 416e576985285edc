using System;
using System.Collections;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common.Buttons
{
    /// <summary>
    /// Keeps the button proxy of its object from being pressed for a while each time it is enabled;
    /// OnEnabled is called when the button can be pressed again.
    /// </summary>
    public class ButtonComponentDelay : MonoBehaviour
    {
        public float Delay = .4f;
        public Action OnEnabled;

        private void OnEnable()
        {
            StartCoroutine(DelayInteractable());
        }

        private IEnumerator DelayInteractable()
        {
            var proxy = GetComponent<IButtonComponentProxy>();

            if (proxy != null)
            {
                proxy.SetInteractable(false);
            }

            yield return new WaitForSeconds(Delay);

            if (proxy != null)
            {
                proxy.SetInteractable(true);
            }

            if (OnEnabled != null)
            {
                OnEnabled();
            }
        }
    }
}
