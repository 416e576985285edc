namespace Events.UIEvents
{
    public class OpenFortuneWheelWindowEvent : UIEventBase
    {
        public readonly bool IsEmpty;
        public readonly int RewardIndex;
        public readonly string RewardId;

        public OpenFortuneWheelWindowEvent()
        {
            IsEmpty = true;
        }

        public OpenFortuneWheelWindowEvent(int rewardIndex, string rewardId)
        {
            RewardIndex = rewardIndex;
            RewardId = rewardId;
        }
    }
}
