namespace Stories.Behaviour
{
    /// <summary>Ends the story scene.</summary>
    public class Complete : StoriesBehaviourBase
    {
        protected override void Execute()
        {
            Player.Complete();
        }
    }
}
