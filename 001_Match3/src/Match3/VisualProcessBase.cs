using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Визуальный процесс: показывает то, что сделал логический, за Duration кадров логики.
    /// Match3ProcessManager вызывает OnEnter при старте, OnUpdate каждый кадр, OnExit, когда IsComplete.
    /// </summary>
    public abstract class VisualProcessBase
    {
        public readonly int Duration;

        private float _startTime;
        private int _startFrame;

        protected VisualProcessBase(int duration)
        {
            Duration = duration;
        }

        public virtual bool IsBlockingProcess => true;

        public float DurationTime => FrameManager.FramesToTime(Duration);

        public float TimeSpent => Time.time - _startTime;

        public float Progress => DurationTime > 0 ? Mathf.Clamp01(TimeSpent / DurationTime) : 1f;

        public void OnEnter()
        {
            _startTime = Time.time;
            _startFrame = M3Core.Instance.FrameManager.FrameCount;
            DoOnEnter();
        }

        protected virtual void DoOnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public bool IsComplete()
        {
            return M3Core.Instance.FrameManager.FrameCount - _startFrame >= Duration;
        }
    }
}
