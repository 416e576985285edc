using Events.UIEvents;

namespace EventHandlers
{
    class PlaySoundHandler : EventHandler<PlaySound>
    {
        public override void Handle(GameSession gameSession, PlaySound e)
        {
            var @event = e;
            gameSession.SoundController.PlaySound(@event.SoundId, e.VolumeFactor, 1f);
        }
    }
}
