namespace Stories.Behaviour
{
    /// <summary>Ends one micro scene; the story goes on to its next.</summary>
    public class MicroSceneComplete : StoriesBehaviourBase
    {
        protected override void Execute()
        {
            Player.OnMicroSceneComplete();
        }
    }
}
