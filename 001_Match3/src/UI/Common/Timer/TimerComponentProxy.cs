using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using UnityEngine;

namespace UI.Common.Timer
{
    /// <summary>A text that shows a time: a countdown from given seconds, or a value read anew every frame.</summary>
    public class TimerComponentProxy : TextComponentProxy
    {
        public Func<long, string> Formatter = seconds => seconds.ToString();

        private Func<long> _seconds;
        private long _shown = long.MinValue;

        /// <summary>Counts down from <paramref name="seconds"/> to zero.</summary>
        public void Countdown(long seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            Countdown(() => Math.Max(0L, (long)Math.Ceiling(end - Time.realtimeSinceStartup)));
        }

        /// <summary>Shows what <paramref name="seconds"/> gives, asked again every frame.</summary>
        public void Countdown(Func<long> seconds)
        {
            _seconds = seconds;
            _shown = long.MinValue;
            Refresh();
        }

        private void Update()
        {
            Refresh();
        }

        private void Refresh()
        {
            if (_seconds == null)
                return;

            long value = _seconds();
            if (value == _shown)
                return;

            _shown = value;
            text = Formatter(value);
        }
    }
}
