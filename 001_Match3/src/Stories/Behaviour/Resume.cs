namespace Stories.Behaviour
{
    /// <summary>Lets the timeline run again.</summary>
    public class Resume : StoriesBehaviourBase
    {
        protected override void Execute()
        {
            Player.Resume();
        }
    }
}
