namespace Stories.Behaviour
{
    /// <summary>Plays the named music (the game's clip names) from this point of the scene.</summary>
    public class PlayMusic : StoriesBehaviourBase
    {
        public string MusicName;

        protected override void Execute()
        {
            Sounds.SoundController.Instance.PlayMusic(MusicName, true, true, true);
        }
    }
}
