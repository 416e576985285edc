namespace Match3
{
    /// <summary>
    /// Таймер логического процесса в кадрах FrameManager: запускается при входе в процесс.
    /// </summary>
    public class ProcessTimer
    {
        public int Duration { get; private set; }

        private int _startFrame;

        public int ElapsedFrames => M3Core.Instance.FrameManager.FrameCount - _startFrame;

        public bool IsComplete => ElapsedFrames >= Duration;

        public void SetDuration(int frames)
        {
            Duration = frames;
        }

        public void Start()
        {
            _startFrame = M3Core.Instance.FrameManager.FrameCount;
        }
    }
}
