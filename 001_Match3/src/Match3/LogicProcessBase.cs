using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// Логический процесс: меняет модель поля и отдаёт визуальный процесс, который это показывает.
    /// Match3ProcessManager входит в процесс, ждёт таймер (или ForceComplete), выходит из него, затем
    /// запускает разом все последующие (SuccessiveProcesses) и, когда они завершились целиком, следующий по очереди (NextProcess).
    /// Дочерние процессы (Children) запускаются с задержкой в кадрах от начала процесса.
    /// </summary>
    public abstract class LogicProcessBase
    {
        public ProcessTimer ProcessTimer { get; } = new ProcessTimer();
        public List<ProcessDelayer> Children { get; private set; }
        public List<LogicProcessBase> SuccessiveProcesses { get; private set; }
        public LogicProcessBase NextProcess { get; private set; }
        public bool IsForceCompleted { get; private set; }

        public virtual bool IsBlockingProcess => true;

        private bool _entered;
        private bool _exited;

        public virtual bool CheckPreconditions()
        {
            return true;
        }

        protected void SetTimer(float duration)
        {
            ProcessTimer.SetDuration(FrameManager.TimeToFrames(duration));
        }

        public void OnEnter()
        {
            _entered = true;
            ProcessTimer.Start();
            DoOnEnter();
        }

        public void OnExit()
        {
            _exited = true;
            DoOnExit();
        }

        protected virtual void DoOnEnter()
        {
        }

        protected virtual void DoOnExit()
        {
        }

        protected virtual VisualProcessBase CreateVisualProcess()
        {
            return null;
        }

        public VisualProcessBase GetVisualProcess()
        {
            return CreateVisualProcess();
        }

        public void ForceComplete()
        {
            IsForceCompleted = true;
        }

        public bool CheckIsCompleteSelf()
        {
            return IsForceCompleted || ProcessTimer.IsComplete;
        }

        public void AddChild(LogicProcessBase process, int delayFrames)
        {
            if (Children == null)
                Children = new List<ProcessDelayer>();
            Children.Add(new ProcessDelayer(delayFrames, process));
        }

        public void AddSuccessiveProcess(LogicProcessBase process)
        {
            if (SuccessiveProcesses == null)
                SuccessiveProcesses = new List<LogicProcessBase>();
            SuccessiveProcesses.Add(process);
        }

        public bool HasSuccessiveProcesses()
        {
            return SuccessiveProcesses != null && SuccessiveProcesses.Count > 0;
        }

        // ставит процесс в конец последовательной цепочки: он начнётся, когда завершится вся цепочка до него
        public void EnqueueNextSerialProcess(LogicProcessBase process)
        {
            if (NextProcess == null)
                NextProcess = process;
            else
                NextProcess.EnqueueNextSerialProcess(process);
        }

        // все последующие процессы завершены вместе со своими цепочками и детьми
        public bool AllComplete()
        {
            if (SuccessiveProcesses == null)
                return true;
            foreach (LogicProcessBase process in SuccessiveProcesses)
            {
                if (!process.IsTreeComplete())
                    return false;
            }
            return true;
        }

        // процесс, уже отданный менеджеру, завершён сам (или пропущен по предусловиям) и завершено всё, что он запустил
        private bool IsTreeComplete()
        {
            if (_entered && !_exited && !IsForceCompleted)
                return false;
            if (!AllComplete())
                return false;
            if (Children != null)
            {
                foreach (ProcessDelayer child in Children)
                {
                    if (child.Spawned && !child.Process.IsTreeComplete())
                        return false;
                }
            }
            return NextProcess == null || NextProcess.IsTreeComplete();
        }
    }
}
