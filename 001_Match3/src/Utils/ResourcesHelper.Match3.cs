using UnityEngine;

namespace Utils
{
    public static partial class ResourcesHelper
    {
        /// <summary>A copy of the object standing where it stands (same parent, place, rotation and scale).</summary>
        public static GameObject CloneGameObject(GameObject go)
        {
            var clone = Object.Instantiate(go, go.transform.parent);
            clone.transform.localPosition = go.transform.localPosition;
            clone.transform.localRotation = go.transform.localRotation;
            clone.transform.localScale = go.transform.localScale;
            return clone;
        }

        public static Sprite LoadSprite(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        /// <summary>An item's icon by its name, from the icons folder (as the tournament bonus icons, Sprites/Icons/TO).</summary>
        public static Sprite LoadIcon(string iconName)
        {
            return LoadSprite($"Sprites/Icons/{iconName}");
        }
    }
}
