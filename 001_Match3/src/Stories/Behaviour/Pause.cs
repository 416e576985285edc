namespace Stories.Behaviour
{
    /// <summary>Stops the timeline where it is until the player resumes it.</summary>
    public class Pause : StoriesBehaviourBase
    {
        protected override void Execute()
        {
            Player.Pause();
        }
    }
}
