/*
 * Grants a given number of lives to the player as a life reward tagged with the source "inbox".
 */
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;

public class ReceivedLivesCommand : CommandBase
{
    private readonly int _count;
    public ReceivedLivesCommand(int count)
    {
        _count = count;
    }

    public override void Execute(GameSession gameSession)
    {
        var reward = new Reward(RewardType.Life, null, _count);
        RewardHelper.ApplyReward(gameSession.PlayerProgress, gameSession.GetState(), reward, 0, "inbox");
    }
}
