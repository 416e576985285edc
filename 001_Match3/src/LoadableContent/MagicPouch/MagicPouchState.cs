/*
 * Serializable player-progress container: the list of pouch data records, plus one tutorial flag
 * shared by all of them.
 */
using System;
using System.Collections.Generic;
using LoadableContent.Core;

namespace LoadableContent.MagicPouch
{
    [Serializable]
    public class MagicPouchState : LCState<MagicPouchData>
    {
        public List<MagicPouchData> Data;
        public bool TutorialComplete;

        public MagicPouchState() : base()
        {
            Data = new List<MagicPouchData>();
        }

        public override List<MagicPouchData> GetList()
        {
            return Data;
        }
    }
}
