/*
 * Base for bank tiles. It stores one click action that OnClick invokes and clears when the object
 * is disabled, and it fires the Animator's Animate trigger.
 */
using System;
using UnityEngine;

namespace UI.Bank.BundleBankUI.Views {
    public class ViewBase : MonoBehaviour {
        public Animator Animator;
        private Action _onClick;

        public void SetClickCallback(Action onClick) {
            _onClick = onClick; 
        }

        /// <summary>
        /// After a disable, clicks do nothing until SetClickCallback runs again.
        /// </summary>
        private void OnDisable() {
            _onClick = null;
        }

        public void OnClick() {
            _onClick?.Invoke();
        }

        public void Animate() {
            Animator.SetTrigger("Animate");
        }
    }
}
