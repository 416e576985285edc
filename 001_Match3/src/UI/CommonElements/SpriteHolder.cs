using UnityEngine;

namespace UI.CommonElements
{
    /// <summary>An object that carries a sprite for its screen to use elsewhere (the warning's character and its background).</summary>
    public class SpriteHolder : MonoBehaviour
    {
        public Sprite Sprite;
    }
}
