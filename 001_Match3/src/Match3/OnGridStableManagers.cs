/*
 * Owns the board managers that react once a turn settles, and runs their work in one chain. Events
 * such as moves, tricks, bomb spawns or task changes raise IsWaitingForStable. Update polls it and
 * calls OnGridStable once no process is running. OnGridStable queues growths, tornado moves,
 * spawns, start boosters and Confectum behind an empty root process. Only when none of these were
 * added does it queue the reshuffle, hint, defeat and win checks. It then resets the per-turn
 * counters.
 */
using Weldavo.Core;
using Weldavo.Match3;
using LoadableContent.Confectum;
using Match3.Processes;
using Utils;

namespace Match3
{
    /*
     * Менеджер для обработки разных задач после завершения движения фишек.
     * Вкратце как это работает:
     *    - На каждое новое движение вызывается #OnMoveMade().
     *    - Когда процессов больше нет --> вызывается #OnGridStable()
     *    - Здесь для разных менеджеров (которые вызывали #OnMoveMade()) проверяется условие,
     *        и если оно выполняется - запускается процесс, который выполнит операцию,
     *        а этот класс ожидает завершения этой операции: #IsWaitingForStable
     */
    public class OnGridStableManagers
    {
        public readonly SimpleSpiderWebManager SimpleSpiderWebManager;
        public readonly MetalSpiderWebManager MetalSpiderWebManager;
        public readonly WaxManager WaxManager;
        public readonly TornadoManager TornadoManager;
        public readonly AccumulatedBombManager AccumulatedBombManager;
        public readonly FlowerbedManager FlowerbedManager;
        public readonly WowMessagesManager WowMessagesManager;
        public readonly DoughManager DoughManager;
        public readonly SpoonHighlightManager SpoonHighlightManager;
        public bool IsWaitingForStable { get; private set; }
        
        /// <summary>
        /// Kept only to pass to ConfectumProcess.
        /// </summary>
        private GameSession _session;

        public OnGridStableManagers(GameSession session, ILevelStructure levelStructure)
        {
            _session = session;
            int width = levelStructure.GetWidth();
            int height = levelStructure.GetHeight();
            SimpleSpiderWebManager = new SimpleSpiderWebManager();
            MetalSpiderWebManager = new MetalSpiderWebManager();
            WaxManager = new WaxManager(width, height);
            TornadoManager = new TornadoManager();
            AccumulatedBombManager = new AccumulatedBombManager(levelStructure);
            FlowerbedManager = new FlowerbedManager();
            WowMessagesManager = new WowMessagesManager();
            DoughManager = new DoughManager();
            SpoonHighlightManager = new SpoonHighlightManager();
            // Starts true, so the first Update after construction already runs a stable pass.
            IsWaitingForStable = true;
        }

        public void OnMoveMade()
        {
            // Only these managers count moves; the others are queried only when the grid becomes
            // stable.
            IsWaitingForStable = true;
            SimpleSpiderWebManager.OnMoveMade();
            MetalSpiderWebManager.OnMoveMade();
            WaxManager.OnMoveMade();
            TornadoManager.OnMoveMade();
            SpoonHighlightManager.OnMoveMade();
        }

        public void OnTrickUsed()
        {
            SpoonHighlightManager.OnTrickUsed();
            IsWaitingForStable = true;
        }

        public void OnMechanismUsed()
        {
            IsWaitingForStable = true;
        }
        
        public void OnAccumulatedBombUsed()
        {
            IsWaitingForStable = true;
        }

        public void OnAccumulatedBombSpawned()
        {
            IsWaitingForStable = true;
            // A spawned bomb also forces a fall pass and an unconditional match check, so the new
            // chip settles and can match.
            M3Core.Instance.FallManager.FallFlag = true;
            M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_True()));
        }

        public void OnFlowerbedChipSpawned()
        {
            IsWaitingForStable = true;
        }

        public void OnTaskAmountChanged()
        {
            IsWaitingForStable = true;
        }
        
        public void OnWowMessageShowed()
        {
            IsWaitingForStable = true;
        }

        public void OnStartBoosterSpawned()
        {
            IsWaitingForStable = true;
        }

        public void OnGridStable()
        {
            M3Core.Instance.TutorialManager.OnGridStable();
            M3Core.Instance.GameSounds.OnGridStable();
            M3Core.Instance.TournamentManager.OnGridStable();
            
            // The empty root lets every optional step queue serially behind it, and the queue
            // order is the order the effects play out.
            var startProcess = new EmptyProcess();
            if (SimpleSpiderWebManager.CheckNeedGrow())
            {
                startProcess.EnqueueNextSerialProcess(SimpleSpiderWebManager.GetGrowSpiderWebProcess());
            }
            if (MetalSpiderWebManager.CheckNeedGrow())
            {
                startProcess.EnqueueNextSerialProcess(MetalSpiderWebManager.GetGrowSpiderWebProcess());
            }
            if (WaxManager.CheckNeedGrow())
            {
                startProcess.EnqueueNextSerialProcess(WaxManager.GetGrowWaxProcess());
            }
            // These getters return null when there is nothing to do, so only real work joins the
            // chain.
            var tornadoMovesProcess = TornadoManager.GetTornadosMoveProcess();
            if (tornadoMovesProcess != null)
            {
                startProcess.EnqueueNextSerialProcess(tornadoMovesProcess);
            }
            var flowersSpawnProcess = FlowerbedManager.GetSpawnProcess();
            if (flowersSpawnProcess != null)
            {
                startProcess.EnqueueNextSerialProcess(flowersSpawnProcess);
            }
            var bombSpawnProcess = AccumulatedBombManager.GetSpawnAccumulatedBombsProcess();
            if (bombSpawnProcess != null)
            {
                startProcess.EnqueueNextSerialProcess(bombSpawnProcess);
            }
            var startBoosterSpawnProcess = M3Core.Instance.StartBoostersManager.GetSelectedSpawnProcess();
            if (startBoosterSpawnProcess != null)
            {
                startProcess.EnqueueNextSerialProcess(startBoosterSpawnProcess);
            }
            var confectumSpawnProcess = M3Core.Instance.StartBoostersManager.GetConfectumSpawnProcess();
            if (confectumSpawnProcess != null)
            {
                // ConfectumProcess is queued ahead of the Confectum spawn chain.
                startProcess.EnqueueNextSerialProcess(
                    new ConfectumProcess(_session, M3Core.Instance.Match3Context.GetActiveContentModel<ConfectumModel>() ));
                startProcess.EnqueueNextSerialProcess(confectumSpawnProcess);
            }
            // Start booster selections are cleared once their processes are queued, so they spawn
            // only once.
            M3Core.Instance.StartBoostersManager.Clear();

            // End-of-turn checks are queued only when no other work was added, so they wait for a
            // pass that has nothing else to do.
            if (!startProcess.HasSuccessiveProcesses() && startProcess.NextProcess == null) 
            {
                if (ReshuffleHelper.NeedReshuffle())
                {
                    // Input is disabled through a separate process that starts at once, outside
                    // the chain, before the reshuffle check runs.
                    M3Core.Instance.ProcessManager.StartLogicProcess(new DisableInput_LogicProcess());
                    startProcess.EnqueueNextSerialProcess(new CheckNeedReshuffle_LogicProcess());
                }
                startProcess.EnqueueNextSerialProcess(new CalculateHint_LogicProcess());
                startProcess.EnqueueNextSerialProcess(new CheckDefeatProcess());
                startProcess.EnqueueNextSerialProcess(new CheckWinProcess());
            }
            M3Core.Instance.ProcessManager.StartLogicProcess(startProcess);
            
            DoughManager.OnGridStable();
            SpoonHighlightManager.OnGridStable();
            // Reset runs after the chain starts. A later event raises the flag again, and Update
            // runs another pass once the processes finish.
            Reset();
        }

        private void Reset()
        {
            IsWaitingForStable = false;
            SimpleSpiderWebManager.Reset();
            MetalSpiderWebManager.Reset();
            WaxManager.Reset();
            WowMessagesManager.Reset();
        }

        public void Update()
        {
            DoughManager.Update();

            if (!IsWaitingForStable) 
                return;
            
            // Any running process, including the chain from the last pass, holds off the next
            // stable pass.
            if (M3Core.Instance.ProcessManager.ProcessExists()) 
                return;
            
            OnGridStable();
        }
    }
}
