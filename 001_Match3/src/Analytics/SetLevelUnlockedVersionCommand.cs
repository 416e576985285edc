using System.Collections.Generic;

namespace Analytics
{
    /// <summary>Keeps the version of the level the player has unlocked, so that the stats notice when the level changes.</summary>
    public class SetLevelUnlockedVersionCommand : CommandBase
    {
        private readonly int _version;

        public SetLevelUnlockedVersionCommand(int version)
        {
            _version = version;
        }

        public override void Execute(GameSession gameSession)
        {
            gameSession.PlayerProgress.levelUnlockedVersion = _version;
            gameSession.PlayerProgress.SavePlayerProgress(false);
        }

        public override string Serialize()
        {
            return $"CommandName: {GetType()}, Version: {_version}";
        }

        protected override Dictionary<string, object> DoSerializeForCustomEvent()
        {
            return new Dictionary<string, object> { { "Version", _version } };
        }
    }
}
