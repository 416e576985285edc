// Stand-in for Unity's sprite atlases (UnityEngine.U2D): a SpriteAtlas keeps its packed sprites (the serialized
// m_PackedSprites, as the asset holds them) and GetSprite gives a copy of the one with that name, or null.
// SpriteAtlasManager keeps the game's handlers; no late-binding atlas is ever requested here, so nothing raises them.
using System;
using System.Linq;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        [SerializeField] private Sprite[] m_PackedSprites = new Sprite[0];

        public Sprite GetSprite(string name)
        {
            var sprite = m_PackedSprites.FirstOrDefault(s => s != null && s.name == name);
            return sprite == null ? null : Instantiate(sprite);
        }
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;
    }
}
