/*
 * Holds every ExpeditionData in one list, and GetList hands out that same list, not a copy.
 */
using LoadableContent.Core;
using System.Collections.Generic;

namespace LoadableContent.Expeditions
{
    public class ExpeditionState : LCState<ExpeditionData>
    {
        private List<ExpeditionData> _data = new List<ExpeditionData>();
        public override List<ExpeditionData> GetList() => _data;
    }
}
