namespace Events.UIEvents
{
    public class PlaySound : UIEventBase
    {
        public readonly AudioClipName SoundId;
        public readonly string SoundName;
        public readonly float VolumeFactor;

        public PlaySound(AudioClipName soundId, float volumeFactor = 1f)
        {
            SoundId = soundId;
            VolumeFactor = volumeFactor;
        }

        public PlaySound(string soundName, float volumeFactor = 1f)
        {
            SoundName = soundName;
            VolumeFactor = volumeFactor;
        }
    }
}
