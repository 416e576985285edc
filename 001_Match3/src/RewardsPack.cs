using System.Collections.Generic;

// One pack of rewards given at once (a chest, a puzzle's prize).
public class RewardsPack : List<Reward>
{
    public RewardsPack(IEnumerable<Reward> rewards) : base(rewards)
    {
    }

    public List<Reward> AsList()
    {
        return new List<Reward>(this);
    }
}
