/*
 * Lets a proxy stand in for a TextComponent: each ITextable member reads or writes the same member
 * on the proxied component, which forwards again to its own target. The non-generic
 * TextComponentProxy fixes the type to TextComponent for use as a serialized field.
 */
namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public class TextComponentProxy<T> : ComponentProxy<T>, ITextable where T: TextComponent
    {
        /// <summary>
        /// Every member goes through here; a null Component makes each access throw
        /// NullReferenceException.
        /// </summary>
        ITextable TextableImplementation
        {
            get
            {
                return this.Component;
            }
        }

        #region ITextable Implementation 

        /// <summary>
        /// Returns the proxied component's own target, not the proxied component itself.
        /// </summary>
        public ITextable target
        {
            get
            {
                return TextableImplementation.target;
            }
        }

        /// <summary>
        /// Setting text runs TextComponent's virtual SetText, so overrides in the proxied type
        /// apply.
        /// </summary>
        public string text
        {
            get
            {
                return TextableImplementation.text;
            }
            set
            {
                TextableImplementation.text = value;
            }
        }

        public TMPro.TMP_FontAsset font
        {
            get
            {
                return TextableImplementation.font;
            }
            set
            {
                TextableImplementation.font = value;
            }
        }

        public float fontSize
        {
            get
            {
                return TextableImplementation.fontSize;
            }
            set
            {
                TextableImplementation.fontSize = value;
            }
        }

        public float fontSizeMin
        {
            get
            {
                return TextableImplementation.fontSizeMin;
            }
            set
            {
                TextableImplementation.fontSizeMin = value;
            }
        }

        public float fontSizeMax
        {
            get
            {
                return TextableImplementation.fontSizeMax;
            }
            set
            {
                TextableImplementation.fontSizeMax = value;
            }
        }

        public bool enableAutoSizing
        {
            get
            {
                return TextableImplementation.enableAutoSizing;
            }
            set
            {
                TextableImplementation.enableAutoSizing = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Non-generic form that TextComponent's TextComponentProxy field is declared with.
    /// </summary>
    public class TextComponentProxy : TextComponentProxy<TextComponent>
    {
        
    }
}
