/*
 * Holds a wall's position, level and type; when its GameObject is attached, it finds the
 * WallObjectLinker on it and passes the level on. This class sends level to the linker only at
 * that moment.
 */
using Utils;
using Object = UnityEngine.Object;

namespace Match3
{
    public class Wall : VisualHolder
    {
        public WallObjectLinker linker { get; private set; }

        public readonly WallPos Pos;
        public int level;

        public readonly WallType type;

        public Wall(WallPos pos, int level, WallType type)
        {
            Pos = pos;
            this.level = level;
            this.type = type;
        }

        /// <summary>
        /// The base call runs first, and the linker is then read from GameObject.
        /// </summary>
        public override void SetGameObject(UnityEngine.GameObject go)
        {
            base.SetGameObject(go);
            linker = GameObject.GetComponent<WallObjectLinker>();
            linker.InitSetLevel(level);
        }
    }
}
