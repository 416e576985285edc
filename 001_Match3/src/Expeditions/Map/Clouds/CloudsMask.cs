/*
 * Lays clouds over the exploration grid and opens them as cells become visible. MetaMask holds a
 * cloud's type only at its anchor, the cell with the lowest x and y of its square. _mask holds the
 * anchor position and type for every covered cell, so any cell can find the whole cloud it belongs
 * to. Fill and Refill place clouds in passes over hidden cells and then sub-visible ones, larger
 * types first, and CutOff later clears the clouds that exploration reveals. Clone gives a copy of
 * both arrays, so an old mask and a new one can be compared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Expeditions.Map.Clouds
{
    using Exploration;

    public partial class CloudsMask : ICloneable
    {

        private struct CloudElement
        {
            public GridPosition Position;
            public CloudType CloudType;

            public CloudElement(GridPosition position, CloudType cloudType)
            {
                Position = position;
                CloudType = cloudType;
            }
        }

        const int _stepSize = 2;

        public CloudType[,] MetaMask;
        CloudElement[,] _mask;
        Exploration _exploration;
        GridData _gridData;
        float _randomValue;

        public void SetExploration(Exploration exploration)
        {
            _exploration = exploration;
        }


        /// <summary>
        /// The cloud footprints: 2x2, 4x4 and 8x8 cells.
        /// </summary>
        EEMapObjectSize _small = new EEMapObjectSize(2, 2);
        EEMapObjectSize _medium = new EEMapObjectSize(4, 4);
        EEMapObjectSize _big = new EEMapObjectSize(8, 8);

        /// <summary>
        /// Array.Clone copies the value-type elements, so the copy's arrays change on their own;
        /// the exploration and grid data stay shared.
        /// </summary>
        public CloudsMask(CloudsMask cloudsMask)
        {
            _gridData = cloudsMask._gridData;
            _exploration = cloudsMask._exploration;
            _randomValue = cloudsMask._randomValue;
            MetaMask = (CloudType[,]) cloudsMask.MetaMask.Clone();
            _mask = (CloudElement[,]) cloudsMask._mask.Clone();
        }

        public CloudsMask(Exploration exploration, float random)
        {
            _gridData = exploration.GridData;
            SetExploration(exploration);
            _randomValue = random;
            
            MetaMask = new CloudType[_gridData.X, _gridData.Y];
            _mask = new CloudElement[_gridData.X, _gridData.Y];
        }
        
        /// <summary>
        /// Each change names one cell. A cloud is removed whole, from its anchor, when any of its
        /// cells becomes visible, or when a cell of a Big cloud becomes sub-visible.
        /// </summary>
        public void CutOff(ExplorationDelta explorationDelta)
        {
            foreach (var change in explorationDelta.List)
            {
                var cloudElement = _mask.Get(change.Position);
                if (!cloudElement.CloudType.IsAnyCloud())
                {
                    continue;
                }

                var cloudIsOpen = change.To.IsVisible();
                var highLightedBigCloud = change.To == VisibilityState.SubVisible && cloudElement.CloudType == CloudType.Big;

                if (cloudIsOpen || highLightedBigCloud)
                {
                    var currentCloudType = MetaMask.Get(cloudElement.Position);
                    var cloudSize = ToSize(currentCloudType);
                    MetaMask.Set(cloudElement.Position, CloudType.None);
                    // Clears every cell of the footprint, not just the cell that changed.
                    InsertCloudToMask(cloudSize, cloudElement.Position, CloudType.None);
                }

                if (cloudIsOpen)
                {
                    // Marks the revealed cell Blocked so that no later pass can place a cloud on
                    // it until Unblock runs.
                    _mask.Set(change.Position, new CloudElement(change.Position, CloudType.Blocked));
                }
            }
        }
        
        /// <summary>
        /// None, and any type not listed here, maps to white.
        /// </summary>
        public Color ToColor(CloudType cloudType)
        {
            switch (cloudType)
            {
                case   CloudType.Small: return Color.blue;
                case  CloudType.Medium: return Color.yellow;
                case     CloudType.Big: return Color.magenta;
                case CloudType.Blocked: return Color.red;
                default: return Color.white;
            }
        }

        public void Execute()
        {
            Fill();
        }

        public void Refill()
        {
            // The same passes as Fill but without Big clouds, after which Blocked cells are reset
            // to None.
            Fill(VisibilityState.Hidden, CloudType.Medium, true);
            Fill(VisibilityState.Hidden, CloudType.Small, false);
            Fill(VisibilityState.SubVisible, CloudType.Medium, true);
            Fill(VisibilityState.SubVisible, CloudType.Small, false);
            Unblock();
        }

        public void Unblock()
        {
            for (int x = 0; x < _mask.GetLength(0); x++)
            {
                for (int y = 0; y < _mask.GetLength(1); y++)
                {
                    if (_mask[x, y].CloudType != CloudType.Blocked)
                    {
                        continue;
                    }

                    _mask[x, y] = new CloudElement(new GridPosition(x, y), CloudType.None);
                }
            }
        }

        public void Fill()
        {
            Fill(VisibilityState.Hidden, CloudType.Big, true);
            Fill(VisibilityState.Hidden, CloudType.Medium, true);
            Fill(VisibilityState.Hidden, CloudType.Small, false);
            Fill(VisibilityState.SubVisible, CloudType.Medium, true);
            Fill(VisibilityState.SubVisible, CloudType.Small, false);
        }

        CloudType GetType(CloudType cloudType, bool checkRandom, int i0, int i1)
        {
            if (checkRandom)
            {
                // The result is fixed for a given _randomValue and cell. With _randomValue 0.5 at
                // (0, 0), (0.5 * 0.5 + 0) * 0.5 + 0.5 gives 0.625, and that fractional part picks
                // Medium.
                var ran = ((i0 + _randomValue) * (i1 + _randomValue) + i0 + i1) * _randomValue + _randomValue;
                return ToFull(ran - (int)ran);
            }
            // Without checkRandom, the requested type is returned as it is.
            return cloudType;
        }

        void InsertCloud(EEMapObjectSize size, GridPosition position, CloudType type)
        {
            MetaMask[position.X, position.Y] = type;
            InsertCloudToMask(size, position, type);
        }

        /// <summary>
        /// Does no bounds check, so the footprint must pass IsValid first; it is also called with
        /// None to erase a cloud.
        /// </summary>
        void InsertCloudToMask(EEMapObjectSize size, GridPosition position, CloudType type)
        {
            for (var sizeX = 0; sizeX < size.X; sizeX++)
            {
                for (var sizeY = 0; sizeY < size.Y; sizeY++)
                {
                    _mask[position.X + sizeX, position.Y + sizeY] = new CloudElement(position, type);
                }
            }
        }
        
        /// <summary>
        /// A footprint fits only when every cell is inside the grid, holds no cloud or Blocked
        /// mark, and has exactly the requested visibility. For example, a Medium cloud at (3, 5)
        /// checks x from 3 to 6 and y from 5 to 8.
        /// </summary>
        bool IsValid(VisibilityState visibilityState, GridPosition position, EEMapObjectSize size)
        {
            for (var sizeX = 0; sizeX < size.X; sizeX++)
            {
                for (var sizeY = 0; sizeY < size.Y; sizeY++)
                {
                    var x = position.X + sizeX;
                    var y = position.Y + sizeY;
                    if (_gridData.IsOut(x, y))
                    {
                        return false;
                    }

                    if (_mask[x, y].CloudType != CloudType.None)
                    {
                        return false;
                    }

                    if (_exploration.MaskFull[x, y] != visibilityState)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        CloudType ToFull(float value)
        {
            // A fraction below 0.20 gives Big, one below 0.85 gives Medium, and the rest give
            // Small.
            if (value < 0.20f)
            {
                return CloudType.Big;
            }

            if (value < 0.85f)
            {
                return CloudType.Medium;
            }

            return CloudType.Small;
        }

        EEMapObjectSize ToSize(CloudType cloudType)
        {
            switch (cloudType)
            {
                case CloudType.Small:
                    return _small;
                case CloudType.Medium:
                    return _medium;
                case CloudType.Big:
                    return _big;
                default:
                    // None and Blocked have no size, so they throw.
                    throw new ArgumentOutOfRangeException("cloudType", cloudType, null);
            }
        }

        public object Clone()
        {
            return new CloudsMask(this);
        }

        public void Clear()
        {
            // After Clear the mask cannot be used again.
            MetaMask = null;
            _mask = null;
            _exploration = null;
            _gridData = null;
        }
    }
}
