/*
 * Tracks wax tuners in a width-by-height array indexed by X and Y. It also tracks how many moves
 * were made and whether any wax was destroyed since the last Reset. CheckNeedGrow is true only
 * when at least one move was made, no wax was destroyed, and at least one tuner exists.
 * GetGrowWaxProcess then returns a chain with one grow step per move. Destroying a tuner reports
 * level-task progress and sets the destroyed flag, which stops growth until Reset. Creating or
 * destroying a tuner throws if the position is already taken or already empty.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class WaxManager  
    {
        /// <summary>
        /// Moves counted since the last Reset; it sets both how many grow steps run and whether any
        /// run at all.
        /// </summary>
        private int _movesMade;
        /// <summary>
        /// Set by every tuner destruction and cleared only by Reset; while set, wax does not grow.
        /// </summary>
        private bool _waxDestroyed;
        private readonly TunerWax[,] _tuners;

        public WaxManager(int width, int height)
        {
            _tuners = new TunerWax[width, height];
        }
    
        public void OnMoveMade()
        {
            _movesMade += 1;
        }
        
        public bool CheckNeedGrow()
        {
            if (_movesMade == 0)
            {
                return false;
            }
            
            if (_waxDestroyed)
            {
                return false;
            }

            if (!HasAnyWaxGenerator())
            {
                return false;
            }

            return true;
        }

        public void Reset()
        {
            _movesMade = 0;
            _waxDestroyed = false;
        }

        public void OnWaxDestroyed() => _waxDestroyed = true;

        public LogicProcessBase GetGrowWaxProcess()
        {
            var proc = new GrowWax_LogicProcess();
            // One head process plus _movesMade-1 queued behind it gives one serial step per move.
            // For example, 3 moves give 3 grow steps. With 0 moves the loop is skipped and one
            // step is still returned.
            for (var i = 0; i < _movesMade-1; i++)
            {
                proc.EnqueueNextSerialProcess(new GrowWax_LogicProcess());
            }

            return proc;
        }

        public bool TunerExists(IPoint pos) => _tuners[pos.X, pos.Y] != null;

        public TunerWax DestroyTunerWax(IPoint pos)
        {
            // The progress report and the destroyed flag are applied before the existence check,
            // so they take effect even when the exception below is thrown.
            M3Core.Instance.LevelTasksProgress.OnWaxRemoved();

            OnWaxDestroyed();
            if (!TunerExists(pos))
            {
                throw new Exception("Trying to destroy tunerWax being destoyed " + pos);
            }

            var tuner = _tuners[pos.X, pos.Y];
            _tuners[pos.X, pos.Y] = null;
            return tuner;
        }

        /// <summary>
        /// Returns null when no tuner is at the position.
        /// </summary>
        public TunerWax Get(IPoint pos) => _tuners[pos.X, pos.Y];

        public TunerWax CreateTunerWax(IPoint pos)
        {
            if (TunerExists(pos))
            {
                throw new Exception("CreateTunerWax error - already exists");
            }

            var tuner = new TunerWax(pos);
            _tuners[pos.X, pos.Y] = tuner;
            return tuner;
        }

        public bool HasAnyWaxGenerator()
        {
            // This scan uses the grid's width and height rather than the array's, and returns on
            // the first tuner found.
            for (int i = 0; i < M3Core.Instance.Grid.Width; i++)
            {
                for (int j = 0; j < M3Core.Instance.Grid.Height; j++)
                {
                    var pos = new IPoint(i, j);
                    if (TunerExists(pos))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        public List<IPoint> GetAllWaxGenerators()
        {
            var res = new List<IPoint>();

            for (int i = 0; i < M3Core.Instance.Grid.Width; i++)
            {
                for (int j = 0; j < M3Core.Instance.Grid.Height; j++)
                {
                    IPoint pos = new IPoint(i, j);
                    if (TunerExists(pos))
                    {
                        res.Add(pos);
                    }
                }
            }

            return res;
        }

        public int GetAmountForLevelTask()
        {
            int amount = 0;
            
            // This count uses the array's own dimensions and counts every non-null tuner.
            for (int i = 0; i < _tuners.GetLength(0); i++)
            {
                for (int j = 0; j < _tuners.GetLength(1); j++)
                {
                    if (_tuners[i, j] != null)
                    {
                        amount++;
                    }
                }
            }

            return amount;
        }
    }
}
