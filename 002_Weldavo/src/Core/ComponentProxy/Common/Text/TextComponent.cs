/*
 * Wraps a text element behind ITextable, forwarding text, font and size settings to the first
 * available target: an ITextable picked through the Textable field, otherwise the component behind
 * TextComponentProxy. With no target, getters return empty text, zero sizes, false or null, and
 * setters do nothing. Subclasses change behaviour through the virtual Get and Set methods that the
 * public properties call.
 */
using Weldavo.Core.Fields;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public class TextComponent : ComponentBase, ITextable
    {
        public TextComponentProxy TextComponentProxy;
        public MonoBehaviorField Textable = new MonoBehaviorField();
        public override void OnValidate()
        {
            base.OnValidate();

            // ValidateField runs only when no proxy is set, since the proxy then supplies the
            // target.
            if (TextComponentProxy == null)
            {
                Textable.ValidateField<ITextable>(gameObject,true,this);
            }
        }

        ITextable Component
        {
            get
            {
                // The field wins over the proxy, so setting both routes all calls to the field's
                // target.
                if (Textable.Get<ITextable>() != null)
                {
                    return Textable.Get<ITextable>();
                }    
            
                if (TextComponentProxy != null)
                {
                    return TextComponentProxy.Component;
                }

                return default;
            }
        }

        #region ITextable implementation

        /// <summary>
        /// Exposes the resolved target so callers can reach the underlying text object.
        /// </summary>
        public ITextable target
        {
            get { return Component; }
        }

        public virtual string text
        {
            get { return GetText(); }
            set { SetText(value); }
        }

        public virtual TMPro.TMP_FontAsset font
        {
            get { return GetFont(); }
            set { SetFont(value); }
        }

        public float fontSize
        {
            get { return GetFontSize(); }
            set { SetFontSize(value); }
        }

        public bool enableAutoSizing
        {
            // Auto-sizing and the min and max sizes bypass the virtual methods, so subclasses
            // cannot intercept them.
            get { return Component != null ? Component.enableAutoSizing : false; }
            set
            {
                if (Component != null)
                {
                    Component.enableAutoSizing = value;
                }
            }
        }

        public float fontSizeMin
        {
            get { return Component != null ? Component.fontSizeMin : 0; }
            set
            {
                if (Component != null)
                {
                    Component.fontSizeMin = value;
                }
            }
        }

        public float fontSizeMax
        {
            get { return Component != null ? Component.fontSizeMax : 0; }
            set
            {
                if (Component != null)
                {
                    Component.fontSizeMax = value;
                }
            }
        }
        #endregion

        protected virtual string GetText()
        {
            return Component != null ? Component.text : string.Empty;
        }

        protected virtual float GetFontSize()
        {
            return Component != null ? Component.fontSize : 0;
        }

        protected virtual void SetFontSize(float value)
        {
            if (Component != null)
            {
                Component.fontSize = value;
            }
        }

        protected virtual void SetText(string value)
        {
            // If the field resolves to this object, writing Component.text would call SetText
            // again without end, so the write is logged and skipped.
            if (object.ReferenceEquals(Component,this))
            {
                Debug.LogFormat("!!!  {0} : {1}",this,Component);
                return;
            }
            
            if (Component != null)
            {
                Component.text = value;
            }
        }

        protected virtual void SetFont(TMPro.TMP_FontAsset value)
        {
            if (Component != null)
            {
                Component.font = value;
            }
        }

        protected virtual TMPro.TMP_FontAsset GetFont()
        {
            // A missing target yields a null font asset.
            return Component != null ? Component.font : default;
        }
    }
}
