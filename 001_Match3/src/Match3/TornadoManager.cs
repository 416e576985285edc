/*
 * Creates tornados, counts player moves for all of them and builds a process that moves those that
 * are due. A tornado joins the list when created and leaves it when destroyed, so only tornados
 * still in the list get move counts and moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match3
{
    public class TornadoManager
    {
        private readonly List<Tornado> _tornados;

        public TornadoManager()
        {
            _tornados = new List<Tornado>();
        }

        public Tornado CreateTornado(Cell cell)
        {
            LogicFactory.CreateChipTornadoInCell(cell);
            var tornado = new Tornado(cell.Pos);
            if (Utils.Constants.Instance.Match3WithVisual)
            {
                VisualFactory.CreateVisualTornado(tornado);
            }
            _tornados.Add(tornado);
            return tornado;
        }

        public void OnMoveMade()
        {
            foreach (var tornado in _tornados)
            {
                tornado.OnMoveMade();
            }
        }

        /// <summary>
        /// Chains a move process for each due tornado under an empty process and resets its counter
        /// while building, so that tornado is not queued again before its move runs; returns null
        /// if none is due.
        /// </summary>
        public LogicProcessBase GetTornadosMoveProcess()
        {
            var emptyProcess = new EmptyProcess();
            foreach (var tornado in _tornados)
            {
                if (tornado.CheckNeedMove())
                {
                    emptyProcess.AddSuccessiveProcess(new TornadoMove_LogicProcess(tornado));
                    tornado.Reset();
                }
            }

            if (!emptyProcess.HasSuccessiveProcesses()) return null;
            return emptyProcess;
        }
        
        /// <summary>
        /// Throws when no tornado is at pos; otherwise flags it destroyed and drops it from the
        /// list before returning it.
        /// </summary>
        public Tornado DestroyTornado(IPoint pos)
        {
            var tornado = GetTornadoSafe(pos);
            if (tornado == null) throw new Exception("Trying to destroy torando that doesn't exist" + pos);

            tornado.Destroy();
            _tornados.Remove(tornado);
            return tornado;
        }

        public Tornado GetTornadoSafe(IPoint pos)
        {
            // Returns the first tornado whose position equals pos under IPoint's == operator, or
            // null.
            return _tornados.FirstOrDefault(t => t.Pos == pos);
        }
    }
}
