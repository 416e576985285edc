/*
 * Places border graphics around the empty spots of a cell grid. CreateBorders scans the grid plus
 * a one-cell margin around it, and for each spot without a cell it records which of the eight
 * surrounding positions hold a cell. FindMatching compares that ring with a fixed list of
 * patterns, trying each pattern as is, mirrored, and turned in quarter steps with and without a
 * mirror. The first fit gives an image id, a rotation and a mirror flag, which VisualFactory turns
 * into a border visual.
 */
namespace Match3
{
    using System.Collections.Generic;

    public class CellBorderManager
    {
        /// <summary>
        /// Patterns are tried in list order and the first fit wins, so this order decides which
        /// pattern is used when several could match.
        /// </summary>
        private readonly List<CellBorderInfo> _infos;

        public CellBorderManager()
        {
            _infos = new List<CellBorderInfo>();
            // Each array follows the ring order built by GetNeighboursEmpty: 1 means a cell must
            // be there, -1 means none may be, and 0 accepts either. Every pattern needs at least
            // one cell, and turning or mirroring keeps that count, so a spot with no neighbouring
            // cells gets no border.
            _infos.Add(new CellBorderInfo("01", new[] {-1, -1, -1, -1, -1, -1, 1, -1}));
            _infos.Add(new CellBorderInfo("02", new[] {-1, -1, 0, 1, 0, -1, -1, -1}));
            _infos.Add(new CellBorderInfo("03", new[] {0, 1, 0, 1, 0, -1, -1, -1}, isMirroring: true));
            _infos.Add(new CellBorderInfo("04", new[] {-1, -1, 0, 1, 0, -1, 1, -1}, isMirroring: true));
            _infos.Add(new CellBorderInfo("05", new[] {0, 1, 0, 1, 0, -1, 0, 1}));
            _infos.Add(new CellBorderInfo("06", new[] {0, -1, 0, 1, 0, -1, 0, 1}));
            _infos.Add(new CellBorderInfo("07", new[] {0, 1, 0, 1, 0, -1, 1, -1}, isMirroring: true));
            _infos.Add(new CellBorderInfo("08", new[] {-1, -1, 1, -1, -1, -1, 1, -1}));
            _infos.Add(new CellBorderInfo("09", new[] {1, -1, 1, -1, 1, -1, 1, -1}));
            _infos.Add(new CellBorderInfo("10", new[] {0, 1, 0, 1, 0, 1, 0, 1}));
            _infos.Add(new CellBorderInfo("11", new[] {1, -1, -1, -1, -1, -1, 1, -1}));
            _infos.Add(new CellBorderInfo("12", new[] {0, 1, 0, -1, 1, -1, 1, -1}));
            _infos.Add(new CellBorderInfo("13", new[] {-1, -1, 1, -1, 1, -1, 1, -1}));
        }

        public void CreateBorders(Cell[,] cells)
        {
            var leghtX = cells.GetLength(0);
            var leghtY = cells.GetLength(1);

            // The loops run from -1 to the length inclusive so that spots just outside the grid
            // can get borders too; CellExists reports those spots as empty.
            for (var x = -1; x <= leghtX; x++)
            {
                for (var y = -1; y <= leghtY; y++)
                {
                    if (CellExists(x, y, cells))
                    {
                        continue;
                    }

                    var neighboutrs = GetNeighboursEmpty(x, y, cells);
                    var info = FindMatching(neighboutrs);

                    if (info != null)
                    {
                        VisualFactory.CreateVisualCellBorder(x, y, info);
                    }
                }
            }
        }

        /// <summary>
        /// True marks an existing cell. The indices walk around the spot starting at (x-1, y-1): 1
        /// is (x, y-1), 3 is (x+1, y), 5 is (x, y+1) and 7 is (x-1, y), with the corners in
        /// between.
        /// </summary>
        private bool[] GetNeighboursEmpty(int x, int y, Cell[,] cells)
        {
            var neighbours = new bool[8];

            neighbours[0] = CellExists(x - 1, y - 1, cells);
            neighbours[1] = CellExists(x - 0, y - 1, cells);
            neighbours[2] = CellExists(x + 1, y - 1, cells);
            neighbours[3] = CellExists(x + 1, y - 0, cells);
            neighbours[4] = CellExists(x + 1, y + 1, cells);
            neighbours[5] = CellExists(x - 0, y + 1, cells);
            neighbours[6] = CellExists(x - 1, y + 1, cells);
            neighbours[7] = CellExists(x - 1, y - 0, cells);
            return neighbours;
        }

        /// <summary>
        /// Returns null when no pattern fits in any orientation, and CreateBorders then draws
        /// nothing for that spot.
        /// </summary>
        private CellBorderImgInfo FindMatching(bool[] neightbours)
        {
            foreach (var info in _infos)
            {
                var buffer = info._arr;

                if (IsMatched(neightbours, buffer))
                {
                    return new CellBorderImgInfo(info._imgId, 0);
                }

                if (info._isMirroring)
                {
                    // A mirrored hit without any turn keeps angle 0 but sets the mirror flag.
                    var mirized = mirrorArr(buffer);
                    if (IsMatched(neightbours, mirized))
                    {
                        return new CellBorderImgInfo(info._imgId, 0, isMirror: true);
                    }
                }

                // Turns of 90, 180 and 270 degrees are each rebuilt from the unturned pattern by
                // applying rotateArr i times.
                for (var i = 1; i < 4; i++)
                {
                    var angle = i * 90;
                    var arrRotated = buffer;
                    for (var j = 0; j < i; j++)
                    {
                        arrRotated = rotateArr(arrRotated);
                    }
                    if (IsMatched(neightbours, arrRotated))
                    {
                        return new CellBorderImgInfo(info._imgId, angle);
                    }
                    if (info._isMirroring)
                    {
                        var mirized = mirrorArr(arrRotated);
                        if (IsMatched(neightbours, mirized))
                        {
                            // A mirrored, turned pattern reports its angle negated, so one quarter
                            // turn followed by a mirror gives -90.
                            return new CellBorderImgInfo(info._imgId, -angle, isMirror: true);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Zero entries are skipped, and any other entry requires a cell exactly when it is not -1.
        /// Example: a ring where only index 6 holds a cell matches pattern 01 unturned.
        /// </summary>
        private static bool IsMatched(bool[] arr1, int[] arr2)
        {
            for (var i = 0; i < arr1.Length; i++)
            {
                if (arr2[i] == 0)
                {
                    continue;
                }
                if (arr1[i] != (arr2[i] != -1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Swaps the left and right sides of the ring: 0 with 2, 3 with 7 and 4 with 6, while 1 and
        /// 5 stay in place.
        /// </summary>
        private int[] mirrorArr(int[] m)
        {
            var s = new int[m.Length];

            s[0] = m[2];
            s[1] = m[1];
            s[2] = m[0];

            s[3] = m[7];
            s[4] = m[6];
            s[5] = m[5];
            s[6] = m[4];
            s[7] = m[3];

            return s;
        }

        /// <summary>
        /// Shifts every entry two places along the ring, which is one quarter turn. Pattern 01,
        /// which needs a cell at index 6, becomes a pattern that needs one at index 0.
        /// </summary>
        private int[] rotateArr(int[] arr)
        {
            var rotatedArr = new int[arr.Length];

            for (var i = 7; i >= 2; i--)
            {
                rotatedArr[i] = arr[i - 2];
            }
            rotatedArr[0] = arr[6];
            rotatedArr[1] = arr[7];
            return rotatedArr;
        }

        /// <summary>
        /// Positions outside the array count as empty, the same as null slots, so margin spots and
        /// holes inside the grid are handled alike.
        /// </summary>
        private bool CellExists(int i, int j, Cell[,] cells)
        {
            if (i < 0)
            {
                return false;
            }
            if (j < 0)
            {
                return false;
            }
            if (i >= cells.GetLength(0))
            {
                return false;
            }
            if (j >= cells.GetLength(1))
            {
                return false;
            }

            return cells[i, j] != null;
        }
    }

    public class CellBorderInfo
    {
        public readonly string _imgId;
        public readonly int[] _arr;
        public readonly bool _isMirroring;

        public CellBorderInfo(string imgId, int[] arr, bool isMirroring = false)
        {
            _imgId = imgId;
            _arr = arr;
            _isMirroring = isMirroring;
        }
    }

    /// <summary>
    /// Result of a match: the image to draw, its rotation in degrees (0, 90, 180 or 270, negated
    /// for mirrored turns) and whether to flip it.
    /// </summary>
    public class CellBorderImgInfo
    {
        public readonly string img;
        public readonly int rotation;
        public readonly bool mirror;

        public CellBorderImgInfo(string img, int rotation, bool isMirror = false)
        {
            this.img = img;
            this.rotation = rotation;
            mirror = isMirror;
        }
    }
}
