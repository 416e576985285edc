using System;
using System.Collections.Generic;

namespace Events.UIEvents
{
    public class OpenStoriesTownRewardEvent : UIEventBase
    {
        public readonly List<Reward> rewards;
        public readonly Action callback;

        public OpenStoriesTownRewardEvent(List<Reward> rewards, Action callback)
        {
            this.rewards = rewards;
            this.callback = callback;
        }
    }
}
