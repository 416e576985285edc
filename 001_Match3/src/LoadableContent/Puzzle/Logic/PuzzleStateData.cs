/*
 * Saved state for one puzzle event: points, claimed reward count, tutorial flag and one record per
 * puzzle started. Each record holds the IDs of its opened parts and whether it is completed. Reset
 * starts over at puzzle 1 with part 0 open; GetOrInitCurrent adds the next puzzle only once every
 * started one is completed. The completed flag also ends IsActive apart from the base timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using DistributionData = Welrafen.MCMU.Managers.Manifest.Entries.DistributionData;
using Utils;

namespace LoadableContent.Puzzle.Logic
{
    [Serializable]
    public class PuzzleStateData : LCData
    {
        public int Rewards;
        public bool TutorialCompleted;
        public int Points;
        
        [UnityEngine.SerializeField]
        public List<PuzzleElementData> Data;
        
        /// <summary>
        /// Thresholds of completed puzzles, in ascending order, that unlock reward packs.
        /// </summary>
        public readonly List<int> NumericsOfRewards = new List<int>() { 3, 7, 10 };

        public bool completed;
        
        /// <summary>
        /// int.MaxValue until some other code sets the part count of the current puzzle.
        /// </summary>
        public int PartsToCompleteCurrent = int.MaxValue;

        public PuzzleStateData(string id, DistributionData distribution = null) : base(id, distribution)
        {
            Reset();
        }
        
        /// <summary>
        /// Points are left unchanged here; ResetToTutorialState sets them first.
        /// </summary>
        public void Reset()
        {
            Data = new List<PuzzleElementData>
            {
                new PuzzleElementData()
                {
                    Id = 1,
                    Opened = new List<int>() { 0 },
                    IsCompleted = false
                }
            };
            
            TutorialCompleted = false;
            PartsToCompleteCurrent = int.MaxValue;
            Rewards = 0;
        }
        
        public void CompleteTutorial()
        {
            TutorialCompleted = true;
        }
        
        /// <summary>
        /// Restores points, timing and the finish state as well as puzzle progress, then runs the
        /// normal Reset.
        /// </summary>
        public void DBG_Reset()
        {
            Points = 3;
            completed = false;
            StartedSec = TimeMachine.NowUnixSeconds(true);
            FinishedSec = 0;
            FinishReason = default;
            
            Reset();
        }

        public override bool IsActive()
        {
            return base.IsActive() && !completed;
        }

        /// <summary>
        /// The completed flag is set before the base finish runs.
        /// </summary>
        public override void Finish(OfferFinishReason reason)
        {
            completed = true;
            base.Finish(reason);
        }

        private PuzzleElementData GetCurrent()
        {
            return Data.FirstOrDefault(elementData => !elementData.IsCompleted);
        }
        
        /// <summary>
        /// Returns the first unfinished puzzle if there is one. Otherwise it starts the first ID in
        /// puzzleIds that is not completed, with no parts open. Example: IDs 1, 2 and 3 with 1
        /// completed add puzzle 2. Null when all are completed.
        /// </summary>
        public PuzzleElementData GetOrInitCurrent(List<int> puzzleIds)
        {
            var puzzleElementData = GetCurrent();
            
            if (puzzleElementData != null)
                return puzzleElementData;
            
            var completedIds = GetCompletedIds();
                        
            // The new puzzle takes the order of puzzleIds, not numeric order.
            var nextId = puzzleIds.Where(i => !completedIds.Contains(i)).ToList();

            if (!nextId.Any())
                return null;
            
            var newPuzzleElementData = new PuzzleElementData()
            {
                Id = nextId.First(),
                Opened = new List<int>(),
                IsCompleted = false
            };

            Data.Add(newPuzzleElementData);
            return newPuzzleElementData;
        }

        public List<int> GetCompletedIds()
        {
            return Data
                .Where(data => data.IsCompleted)
                .Select(data => data.Id)
                .ToList();
        }
        
        public bool IsEnough(int price = 1)
        {
            return Points >= price;
        }

        /// <summary>
        /// Points never go below zero: 1 point minus a price of 3 gives 0.
        /// </summary>
        public void Buy(int price = 1)
        {
            Points -= price;
            Points = UnityEngine.Mathf.Clamp(Points, 0, int.MaxValue);
        }

        [Serializable]
        public class PuzzleElementData
        {
            public int Id;
            public List<int> Opened;
            public bool IsCompleted;

            /// <summary>
            /// Returns false and changes nothing when the part is already open.
            /// </summary>
            public bool AddCompletedPart(int i)
            {
                if (Opened.Contains(i)) 
                    return false;
                
                Opened.Add(i);
                return true;
            }

            public void Complete()
            {
                IsCompleted = true;
            }
        }
    }
}
