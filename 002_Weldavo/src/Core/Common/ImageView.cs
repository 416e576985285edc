using UnityEngine;
using UnityEngine.U2D;

namespace Weldavo.Core.Common
{
    /// <summary>A view that shows one sprite, given as it is or by its name in the view's atlas.</summary>
    public class ImageView : MonoBehaviour
    {
        public UnityEngine.UI.Image Image;
        public SpriteAtlas Atlas;

        /// <summary>Shows the sprite; no sprite hides the image.</summary>
        public void SetImage(Sprite sprite)
        {
            if (Image == null)
            {
                Image = GetComponentInChildren<UnityEngine.UI.Image>(true);
            }

            if (Image == null)
            {
                Debug.LogWarningFormat("{0} ({1}) has no image", GetType().Name, name);
                return;
            }

            Image.sprite = sprite;
            Image.enabled = sprite != null;
        }

        public void SetImageFromAtlas(string id)
        {
            SetImageFromAtlas(id, Atlas);
        }

        /// <summary>Shows the sprite of that name from the given atlas, or from the view's own when none is given.</summary>
        public void SetImageFromAtlas(string id, SpriteAtlas atlas)
        {
            var Atlas = atlas != null ? atlas : this.Atlas;
            if (Atlas == null)
            {
                Debug.LogWarningFormat("{0} ({1}) has no atlas for sprite {2}", GetType().Name, name, id);
                SetImage(null);
                return;
            }

            var sprite = Atlas.GetSprite(id);

            if (sprite == null)
            {
                Debug.LogWarningFormat("Sprite {0} is not in atlas {1}", id, Atlas.name);
            }

            SetImage(sprite);
        }
    }
}
