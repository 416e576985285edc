/*
 * Describes a rectangle of cells anchored at (X, Y) that lies under tiles, with prefab paths
 * chosen by its size. Points lists every covered cell and is computed once in the constructor.
 */
using System.Collections.Generic;

namespace Match3
{
    public class UndertileObject : VisualHolder
    {
        public readonly int X;
        public readonly int Y;
        public readonly int Width;
        public readonly int Height;
        public readonly List<IPoint> Points;

        public UndertileObject(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            
            Points = InitPoints();
        }

        /// <summary>
        /// Strictly taller than wide, so squares do not count as vertical.
        /// </summary>
        public bool IsVertical()
        {
            return Height > Width;
        }

        /// <summary>
        /// Width 2 and height 1 give a path ending in "_2x1".
        /// </summary>
        public string GetPrefab()
        {
            return "Prefabs/Match3Elements/PREF_UndertileObject_" + Width + "x" + Height;
        }

        public string GetUIElementName_FlyOnCollected()
        {
            return "Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_" + Width + "x" + Height;
        }

        /// <summary>
        /// Walks columns, then rows, so a 2x2 object at (3,4) gives (3,4), (3,5), (4,4), (4,5).
        /// </summary>
        private List<IPoint> InitPoints()
        {
            var points = new List<IPoint>();
            for (var i = 0; i < Width; i++)
            {
                for (var j = 0; j < Height; j++)
                {
                    var x = i + X;
                    var y = j + Y;
                    points.Add(new IPoint(x, y));
                }
            }

            return points;
        }
    }
}
