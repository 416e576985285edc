using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common.Text
{
    /// <summary>Lets a TextMeshPro text of the same object be driven as an <see cref="ITextable"/>.</summary>
    public class TextMeshProAdapter : MonoBehaviour, ITextable
    {
        [SerializeField]
        private TMPro.TMP_Text _text;

        TMPro.TMP_Text Text
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<TMPro.TMP_Text>();
                }

                return _text;
            }
        }

        #region ITextable implementation

        public ITextable target
        {
            get { return this; }
        }

        public string text
        {
            get { return Text != null ? Text.text : string.Empty; }
            set
            {
                if (Text != null)
                {
                    Text.text = value;
                }
            }
        }

        public TMPro.TMP_FontAsset font
        {
            get { return Text != null ? Text.font : default; }
            set
            {
                if (Text != null)
                {
                    Text.font = value;
                }
            }
        }

        public float fontSize
        {
            get { return Text != null ? Text.fontSize : 0; }
            set
            {
                if (Text != null)
                {
                    Text.fontSize = value;
                }
            }
        }

        public float fontSizeMin
        {
            get { return Text != null ? Text.fontSizeMin : 0; }
            set
            {
                if (Text != null)
                {
                    Text.fontSizeMin = value;
                }
            }
        }

        public float fontSizeMax
        {
            get { return Text != null ? Text.fontSizeMax : 0; }
            set
            {
                if (Text != null)
                {
                    Text.fontSizeMax = value;
                }
            }
        }

        public bool enableAutoSizing
        {
            get { return Text != null && Text.enableAutoSizing; }
            set
            {
                if (Text != null)
                {
                    Text.enableAutoSizing = value;
                }
            }
        }

        #endregion
    }
}
