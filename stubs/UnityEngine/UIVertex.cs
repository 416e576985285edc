// Stand-in for Unity's UIVertex: one vertex of a UI mesh (position, color), as VertexHelper
// hands them to mesh effects.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}
