/*
 * Holds the level's tuner tiles and the multi-cell undertile objects under them, both as [x, y]
 * arrays built from the level structure. Destroying a tile can free an undertile: once none of its
 * cells has a tile left, a DestroyUndertileObject process is started. DestroyUndertile then clears
 * that object from every cell it covers and reports it to level task progress. The two count
 * methods give the level task totals, which are the summed tile levels and the number of distinct
 * undertile objects.
 */
using System.Collections.Generic;
using Utils;

namespace Match3
{
    public class TileManager
    {
        private readonly TunerTile[,] _tiles;
        /// <summary>
        /// One UndertileObject is stored in every cell it covers, so several slots share the same
        /// reference.
        /// </summary>
        private readonly UndertileObject[,] _undertileObjects;

        public TileManager(ILevelStructure levelStructure, int width, int height)
        {
            // Undertiles are built first because tile visuals call UndertileExists while the tiles
            // are being created.
            _undertileObjects = InitializeUndertileObjects(width, height, levelStructure);
            _tiles = InitializeTiles(width, height, levelStructure);
        }

        public TunerTile GetTunerTileSafe(int x, int y)
        {
            return _tiles[x, y];
        }

        /// <summary>
        /// Removes the tile whatever its Level, then checks whether the undertile below it is now
        /// uncovered.
        /// </summary>
        public void DestroyTile(int posX, int posY)
        {
            _tiles[posX, posY] = null;
            
            CheckDestroyUndertile(posX, posY);
        }
        
        public bool TunerTileExists(int x, int y)
        {
            return _tiles[x,y] != null;
        }
        
        public bool UndertileExists(int posX, int posY)
        {
            return _undertileObjects[posX, posY] != null;
        }

        /// <summary>
        /// Clears every covered cell, then passes the object to level task progress.
        /// </summary>
        public void DestroyUndertile(UndertileObject obj)
        {
            foreach (var point in obj.Points)
            {
                _undertileObjects[point.X, point.Y] = null;
            }
            
            M3Core.Instance.LevelTasksProgress.OnUndertileDestroyed(obj);
        }

        private UndertileObject GetUndertileSafe(int posX, int posY)
        {
            return _undertileObjects[posX, posY];
        }
        
        private void CheckDestroyUndertile(int posX, int posY)
        {
            var undertie = GetUndertileSafe(posX, posY);
            if (undertie == null) return;
            
            if (IsUndertileReleased(undertie))
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyUndertileObject_LogicProcess(undertie));
            }
        }
        
        /// <summary>
        /// A 2x1 undertile at (3,4) covers (3,4) and (4,4); removing the tile at (3,4) while (4,4)
        /// still has one returns false, and once both are gone it returns true.
        /// </summary>
        private bool IsUndertileReleased(UndertileObject undertileObj)
        {
            foreach (var point in undertileObj.Points)
            {
                if (TunerTileExists(point.X, point.Y)) return false;
            }

            return true;
        }

        private TunerTile[,] InitializeTiles(int width, int height, ILevelStructure levelStructure)
        {
            var tiles = new TunerTile[width, height];
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    // The level value is a tile count; zero or less means the cell has no tile.
                    var tileCount = levelStructure.GetTunerTile(x, y);
                    if (tileCount <= 0) continue;

                    tiles[x, y] = new TunerTile(new IPoint(x, y), tileCount);
                }
            }

            if (Constants.Instance.Match3WithVisual)
            {
                foreach (var tunerTile in tiles)
                {
                    if (tunerTile != null)
                    {
                        VisualFactory.CreateVisualTunerTile(tunerTile, UndertileExists(tunerTile.Pos.X, tunerTile.Pos.Y));
                    }
                }
            }

            return tiles;
        }
        
        private UndertileObject[,] InitializeUndertileObjects(int width, int height, ILevelStructure levelStructure)
        {
            var undertileObjects = new UndertileObject[width, height];

            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    var achtungObjectData = levelStructure.GetUndertileObjectData(x, y);
                    if (achtungObjectData != null)
                    {
                        // Anchored at (x, y) with the size taken from level data; each covered
                        // cell gets the same object, overwriting any earlier entry.
                        var undertileObj = new UndertileObject(x, y, achtungObjectData.Width, achtungObjectData.Height);
                        foreach (var point in undertileObj.Points)
                        {
                            undertileObjects[point.X, point.Y] = undertileObj;
                        }

                        if (Constants.Instance.Match3WithVisual)
                        {
                            VisualFactory.CreateVisualUndertileObject(undertileObj);
                        }
                    }
                }
            }
            
            return undertileObjects;
        }

        /// <summary>
        /// Sums the levels, so tiles of level 2 and level 1 give 3.
        /// </summary>
        public int GetTilesAmountForLevelTask()
        {
            var count = 0;

            foreach (var tunerTile in _tiles)
            {
                if (tunerTile != null) count += tunerTile.Level;
            }
            
            return count;
        }

        public int GetGoldbarAmountForLevelTask()
        {
            // Deduplicates by reference, so a 2x2 object that fills four cells counts once.
            var list = new List<UndertileObject>();

            foreach (var undertileObj in _undertileObjects)
            {
                if(undertileObj == null || list.Contains(undertileObj)) continue;
                list.Add(undertileObj);
            }

            return list.Count;
        }
    }
}
