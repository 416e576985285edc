/*
 * Modal message window that shows a localized text by key and runs an action callback. It can
 * optionally show a close button, and it destroys itself once closed. The overridden Close only
 * works after SetClosable(true), but OnAction calls base.Close directly, so the action button
 * always closes it.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.ComponentProxy.Common.Text;
using UnityEngine;

namespace UI.Alert
{
    public class Alert : WindowUIBase, IExitGameBlocker
    {
        public ButtonComponentProxy CloseButton;
        public LocalizedTextModule Text;
        private Action _callback;
        /// <summary>
        /// Defaults to false, so Close does nothing until SetClosable(true) is called.
        /// </summary>
        private bool _closable;


        public Alert Initialize(string key, Action callback)
        {
            base.Initialize();
            Text.UpdateKey(key);
            this._callback = callback;
            return this;
        }

        public Alert SetClosable(bool closable)
        {
            _closable = closable;
            CloseButton.Component.gameObject.SetActive(closable);
            return this;
        }

        public Alert SetUndestructable()
        {
            // DontDestroyOnLoad keeps the alert alive across scene loads.
            DontDestroyOnLoad(gameObject);
            return this;
        }

        [UIAction]
        public void OnAction()
        {
            base.Close();
            this._callback?.Invoke();
        }

        public override void Close()
        {
            if(_closable)
                base.Close();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // The GameObject is destroyed after closing, so each Alert instance is single-use.
            Destroy(gameObject);
        }
    }
}
