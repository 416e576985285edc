// Stand-in for Unity's 2D Animation SpriteSkin (UnityEngine.Experimental.U2D.Animation): a component that deforms
// a sprite by bones in the engine; here it only sits on its GameObject (nothing is drawn).
namespace UnityEngine.Experimental.U2D.Animation
{
    public sealed class SpriteSkin : MonoBehaviour
    {
    }
}
