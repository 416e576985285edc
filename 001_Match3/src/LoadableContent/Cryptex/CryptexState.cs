/*
 * Stores saved progress for Cryptex events: one CryptexStateData per event ID, plus a shared
 * tutorial flag. CryptexStateData holds points, the taken count, the completed flag and the
 * autoshow flag on top of the base LCData timing fields. Finishing a state marks it completed,
 * which also makes IsActive false.
 */
using Welrafen.MCMU.GD;
using DistributionData = Welrafen.MCMU.Managers.Manifest.Entries.DistributionData;
using LoadableContent.Core;
using System;
using System.Collections.Generic;
using Utils;

namespace LoadableContent.Cryptex
{
    [Serializable]
    public class CryptexState : LCState<CryptexStateData>
    {
        public List<CryptexStateData> States;

        public bool TutorialCompleteState;

        public CryptexState()
        {
            States = new List<CryptexStateData>();
        }

        /// <summary>
        /// Linear search that returns the first state with a matching Id, or null.
        /// </summary>
        public CryptexStateData Get(string id)
        {
            foreach (var state in States)
            {
                if (state.Id == id)
                {
                    return state;
                }
            }

            return null;
        }

        public override List<CryptexStateData> GetList() => States;

        /// <summary>
        /// Debug reset: clears the tutorial flag and resets every stored state.
        /// </summary>
        public void DBG_Reset()
        {
            TutorialCompleteState = false;
            foreach (var state in States)
            {
                state.DBG_Reset();
            }
        }
    }

    [Serializable]
    public class CryptexStateData : LCData
    {
        public int points;
        public bool completed;
        public int takenCount;
        public bool Autoshow = true;

        public CryptexStateData(string id, DistributionData distribution = null) : base(id, distribution) { }

        /// <summary>
        /// Restarts the state as freshly begun: counters are zeroed and the start time is set to
        /// now.
        /// </summary>
        public void DBG_Reset()
        {
            points = 0;
            takenCount = 0;
            completed = false;

            StartedSec = TimeMachine.NowUnixSeconds(true);
            FinishedSec = 0;
            FinishReason = default;
        }

        /// <summary>
        /// Sets completed before the base finish logic runs.
        /// </summary>
        public override void Finish(OfferFinishReason reason)
        {
            completed = true;
            base.Finish(reason);
        }

        public override bool IsActive() => base.IsActive() && !completed;
    }
}
