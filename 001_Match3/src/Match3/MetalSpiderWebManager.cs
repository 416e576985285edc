/*
 * Counts moves since the last grid-stable reset and turns them into chained growth processes for
 * metal spider webs. Growth is skipped if a web was destroyed in that span or if no chip can
 * generate one.
 */
using Weldavo.Core;
using Weldavo.Match3;

namespace Match3
{
    public class MetalSpiderWebManager
    {
        private int _movesMade;
        private bool _metalSpiderWebDestroyed;

        public void OnMoveMade()
        {
            _movesMade++;
        }
        
        public void OnMetalSpiderWebDestroyed()
        {
            _metalSpiderWebDestroyed = true;
        }

        public LogicProcessBase GetGrowSpiderWebProcess()
        {
            var result = new GrowMetalSpiderWeb_LogicProcess();
            // One grow process per move, chained serially: with 3 moves, the first process plus 2
            // queued ones gives 3 growths.
            for (var i = 0; i < _movesMade-1; i++)
            {
                result.EnqueueNextSerialProcess(new GrowMetalSpiderWeb_LogicProcess());
            }
            return result;
        }

        public void Reset()
        {
            _movesMade = 0;
            _metalSpiderWebDestroyed = false;
        }
        
        public bool CheckNeedGrow()
        {
            // With no moves since the last reset, GetGrowSpiderWebProcess would still build one
            // process, so this check has to come first.
            if (_movesMade == 0)
                return false;
            
            if (_metalSpiderWebDestroyed)
                return false;

            if (!M3Core.Instance.Grid.HasAnyChipByFunc(c => c.CanGenerateMetalSpiderWeb()))
                return false;

            return true;
        }

        public int GetAmountForLevelTask()
        {
            return M3Core.Instance.Grid
                .CountChipsByFunc(c => c.Properties.HasMetalSpiderWeb);
        }
    }
}
