using UnityEngine;

namespace Weldavo.Core.Common
{
    /// <summary>An <see cref="ImageView"/> with a caption.</summary>
    public class ImageAndTextView : ImageView
    {
        public TMPro.TMP_Text Text;

        public void SetText(string text)
        {
            if (Text == null)
            {
                Text = GetComponentInChildren<TMPro.TMP_Text>(true);
            }

            if (Text == null)
            {
                Debug.LogWarningFormat("{0} ({1}) has no text", GetType().Name, name);
                return;
            }

            Text.text = text;
        }
    }
}
