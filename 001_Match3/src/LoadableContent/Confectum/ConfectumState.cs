/*
 * Persisted Confectum progress: one ConfectumData record per event, plus a shared tutorial flag.
 * The list starts empty and GetList hands it to the LCState base.
 */
using System.Collections.Generic;
using LoadableContent.Core;
using LoadableContent.Core.Manifest;
using Utils;

namespace LoadableContent.Confectum
{
    [System.Serializable]
    public class ConfectumState : LCState<ConfectumData>
    {
        public List<ConfectumData> Data;
        public bool TutorialComplete;

        public ConfectumState()
        {
            Data = new List<ConfectumData>();
        }

        public override List<ConfectumData> GetList()
        {
            return Data;
        }
    }
}
