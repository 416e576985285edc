/*
 * Starts Facebook initialization through the FacebookManager singleton with the flag set to true,
 * labelled autoLogin, and passes OnInitialized as the completion callback. It has no
 * preconditions, so it can run in any state.
 */
using System.Collections.Generic;
using Welrafen.Managers.Social;
using Welrafen.MCMU.GD;

public class FBInitializeCommand : CommandBase
{
    public FBInitializeCommand()
    { }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheck> ret = new List<RequirementCheck>();

        //нет проверки, можно вызывать в любых лейтерах

        return ret;
    }

    public override void Execute(GameSession gameSession)
    {
        FacebookManager.Instance.Initialize(OnInitialized, true); //autoLogin
    }

    private void OnInitialized(bool success)
    {
    }

    public override string Serialize()
    {
        return string.Format("CommandName: {0}", this.GetType());
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var ret = new Dictionary<string, object>();
        return ret;
    }
}
