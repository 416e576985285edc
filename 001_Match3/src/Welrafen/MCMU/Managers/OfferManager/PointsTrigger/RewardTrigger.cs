/*
 * Holds one reward rule and decides whether it fires for a given level index. Count and RewardId
 * are only stored here.
 */
namespace Welrafen.MCMU.Managers.OfferManager.PointsTrigger
{
    public class RewardTrigger
    {
        public Trigger Trigger;
        public int Value;
        public int Count;
        public string RewardId;

        public RewardTrigger(Trigger trigger, int value, int count, string rewardId)
        {
            this.Trigger = trigger;
            Count = count;
            Value = value;
            RewardId = rewardId;
        }

        /// <summary>
        /// CompleteHouse fires on indexes that are multiples of ten, such as 20 but not 23.
        /// LocalHouseLevelEquals fires when the last digit matches Value, so Value 3 fires on 23.
        /// Value 0 behaves like CompleteHouse, and EveryWin ignores the index.
        /// </summary>
        public bool IsTriggered(int currentLevelIndex)
        {
            switch (Trigger)
            {
                case Trigger.EveryWin:
                    return true;
                case Trigger.CompleteHouse:
                    return currentLevelIndex % 10 == 0;
                case Trigger.LocalHouseLevelEquals:
                    return currentLevelIndex % 10 == Value;
                default:
                    // A Trigger value not handled above throws instead of returning false.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
