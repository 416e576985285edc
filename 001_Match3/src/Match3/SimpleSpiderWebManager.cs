/*
 * Tracks moves to decide when simple spider webs spread, and builds the chain of grow processes
 * for that. OnMoveMade counts moves unless a skip is pending. OnSpiderWebDestroyed blocks growth
 * and, once no web remains, arms a one-move skip. CheckNeedGrow gates growth on that state, and
 * GetGrowSpiderWebProcess emits one grow step per counted move.
 */
using UnityEngine;

namespace Match3
{
    public class SimpleSpiderWebManager
    {
        private int _movesMade;
        private bool _spiderWebDestroyed;
        private int _skipGrow; // to not grow on the first move after spider web destroyed


        public SimpleSpiderWebManager()
        {
            // Starts at 1, so the first move after construction is not counted.
            _skipGrow = 1;
        }

        public void OnMoveMade()
        {
            // A pending skip swallows this move without counting it.
            if (_skipGrow > 0)
            {
                _skipGrow--;
                return;
            }

            _movesMade++;
        }

        public void OnSpiderWebDestroyed()
        {
            _spiderWebDestroyed = true;

            // The skip is re-armed only once the last simple web is gone, so the next call to
            // OnMoveMade is not counted.
            if (M3Core.Instance.Grid.HasAnyChipByFunc((c) => c.Properties.HasSimpleSpiderWeb) == false)
            {
                _skipGrow = 1;
            }
        }

        public LogicProcessBase GetGrowSpiderWebProcess()
        {
            var firstProcess = new GrowSimpleSpiderWeb_LogicProcess();

            // One process per counted move: a _movesMade of 3 gives the first process plus two
            // queued ones, run one after another.
            for (var i = 0; i < _movesMade - 1; i++)
            {
                firstProcess.EnqueueNextSerialProcess(new GrowSimpleSpiderWeb_LogicProcess());
            }

            return firstProcess;
        }

        public void Reset()
        {
            // _skipGrow is left as is, so a pending skip survives a reset.
            _movesMade = 0;
            _spiderWebDestroyed = false;
        }

        public bool CheckNeedGrow()
        {
            // Growth needs at least one counted move, no web destroyed since the last Reset, no
            // pending skip, and some chip able to spawn a web.
            if (_movesMade == 0)
                return false;

            if (_spiderWebDestroyed)
                return false;

            if (_skipGrow > 0)
                return false;

            if (M3Core.Instance.Grid.HasAnyChipByFunc((c) => c.CanGenerateSimpleSpiderWeb()) == false)

                return false;

            return true;
        }

        public int GetAmountForLevelTask()
        {
            return M3Core.Instance.Grid.CountChipsByFunc((c) => c.Properties.HasSimpleSpiderWeb);
        }
    }
}
