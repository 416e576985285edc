// Stand-in for Unity's Timeline (UnityEngine.Timeline): PlayableTrack, a timeline track asset, is the base of a
// game class; no timeline is played here.
namespace UnityEngine.Timeline
{
    public class PlayableTrack : ScriptableObject
    {
    }
}
