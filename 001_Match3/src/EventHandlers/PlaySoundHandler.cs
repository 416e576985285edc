/*
 * Plays a sound by name when one is given, otherwise by id, at the event's volume factor.
 */
using Events.UIEvents;

namespace EventHandlers
{
    class PlaySoundHandler : EventHandler<PlaySound>
    {
        public override void Handle(GameSession gameSession, PlaySound e)
        {
            var @event = e;
            // A null name selects the id overload. The third argument is 1 in both calls.
            if (@event.SoundName != null)
                gameSession.SoundController.PlaySound(@event.SoundName, e.VolumeFactor, 1f);
            else
                gameSession.SoundController.PlaySound(@event.SoundId, e.VolumeFactor, 1f);
        }
    }
}
