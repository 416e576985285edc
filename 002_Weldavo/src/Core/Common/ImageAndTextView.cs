using UnityEngine;

namespace Weldavo.Core.Common
{
    /// <summary>An <see cref="ImageView"/> with a caption.</summary>
    public class ImageAndTextView : ImageView
    {
        public TMPro.TMP_Text Text;

        /// <summary>Shows the sprite of that name from the atlas loaded by name, or from the view's own atlas.</summary>
        public void SetImageFromAtlas(string id, string atlasName)
        {
            var atlas = string.IsNullOrEmpty(atlasName) ? null : ResourcesProxy.Load<UnityEngine.U2D.SpriteAtlas>(atlasName);
            SetImageFromAtlas(id, atlas);
        }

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
