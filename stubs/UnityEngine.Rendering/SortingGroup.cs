// Stand-in for Unity's UnityEngine.Rendering types the game uses: SortingGroup keeps its sorting order;
// the renderer settings' enums (light/reflection probes, shadows, motion vectors) are values only, as nothing is drawn.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public enum LightProbeUsage
    {
        Off = 0
    }

    public enum ReflectionProbeUsage
    {
        Off = 0
    }

    public enum ShadowCastingMode
    {
        Off = 0
    }
}

namespace UnityEngine
{
    public enum MotionVectorGenerationMode
    {
        ForceNoMotion = 2
    }
}
