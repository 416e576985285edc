using System;
using System.Collections.Generic;
using Match3;
using UnityEngine;

/// <summary>The editor's sprites: per piece, tile, special, modifier, ingridient, jar content and wall number as the level file stores them.</summary>
public class LDImagesProvider : MonoBehaviour
{
    [Serializable]
    public class SpriteByType : SerializableDictionary<int, Sprite>
    {
    }

    [Serializable]
    public class SpriteByDirection : SerializableDictionary<Direction, Sprite>
    {
    }

    public List<Sprite> spritesColors;
    public List<Sprite> spritesBonuses;
    public List<Color> colorTints = new List<Color>();

    public SpriteByType pieces = new SpriteByType();
    public SpriteByDirection donutBoxParts = new SpriteByDirection();
    public SpriteByType tiles = new SpriteByType();
    public SpriteByType specials = new SpriteByType();
    public SpriteByType modifiers = new SpriteByType();
    public SpriteByType ingridients = new SpriteByType();
    public SpriteByType jarContents = new SpriteByType();
    public SpriteByType walls = new SpriteByType();

    public Sprite GetPiece(int type, Direction donutPart)
    {
        return Common.IsDonutBox(type) ? Find(donutBoxParts, donutPart) : Find(pieces, type);
    }

    public Sprite GetTile(int type)
    {
        return Find(tiles, type);
    }

    public Sprite GetSpecial(int type)
    {
        return Find(specials, type);
    }

    public Sprite GetModifier(int type)
    {
        return Find(modifiers, type);
    }

    public Color GetColorTint(int color)
    {
        return color >= 0 && color < colorTints.Count ? colorTints[color] : Color.white;
    }

    public Sprite GetIngridient(int type)
    {
        return Find(ingridients, type);
    }

    public Sprite GetJarContent(int type)
    {
        return Find(jarContents, type);
    }

    public Sprite GetWall(int level)
    {
        return Find(walls, level);
    }

    private static Sprite Find<TKey>(SerializableDictionary<TKey, Sprite> sprites, TKey key)
    {
        int index = sprites.Keys.IndexOf(key);
        return index < 0 ? null : sprites.Values[index];
    }
}
