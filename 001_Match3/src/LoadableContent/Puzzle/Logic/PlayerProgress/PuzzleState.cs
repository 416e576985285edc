/*
 * Serializable container of puzzle state records. The debug reset passes on to each record's own
 * DBG_Reset.
 */
using System;
using System.Collections.Generic;


namespace LoadableContent.Puzzle.Logic.PlayerProgress
{
    [Serializable]
    public class PuzzleState : Core.LCState<PuzzleStateData>
    {
        public List<PuzzleStateData> States;
        
        public PuzzleState() : base()
        {
            States = new List<PuzzleStateData>();
        }

        public override List<PuzzleStateData> GetList()
        {
            return States;
        }

        public void DBG_Reset()
        {
            foreach (var state in States)
            {
                state.DBG_Reset();
            }
        }
    }
}
