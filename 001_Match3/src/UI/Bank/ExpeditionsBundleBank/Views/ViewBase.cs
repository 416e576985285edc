/*
 * Common base for bank card views. Initialize fills a view from its model, and OnClick runs
 * whatever callback SetClickCallback last stored.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets.Components;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public abstract class ViewBase : MonoBehaviour, IListViewComponent
    {
        public Animator Animator;
        public abstract object AssetKey { get; set; }

        public abstract void Initialize(object model);
        private Action _onClick;

        public void SetClickCallback(Action onClick)
        {
            _onClick = onClick;
        }

        private void OnDisable()
        {
            // Disabling the view drops the callback, so a re-enabled view does nothing on click
            // until the callback is set again.
            _onClick = null;
        }

        public void OnClick()
        {
            _onClick?.Invoke();
        }

        public void Animate()
        {
            // Needs Animator to be assigned with a controller that has an Animate trigger.
            Animator.SetTrigger("Animate");
        }
    }
}
