// Stand-in for HOTween (Holoville.HOTween): the ease names the game passes to its own tween helpers.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseOutQuad
    }
}
