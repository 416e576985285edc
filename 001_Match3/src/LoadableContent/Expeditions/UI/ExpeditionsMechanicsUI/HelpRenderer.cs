using Weldavo.Core;
using UnityEngine;

namespace LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI
{
    /// Plays a mechanic's help animation before its own camera, which draws into a texture the help screen shows.
    public class HelpRenderer : MonoBehaviour
    {
        public UnityEngine.Camera Camera;
        public Transform Container;
        public int Width = 512;
        public int Height = 512;

        private GameObject _help;

        public RenderTexture RenderTexture { get; private set; }

        public void InitRenderTexture()
        {
            RenderTexture = new RenderTexture(Width, Height, 24);
            Camera.targetTexture = RenderTexture;
        }

        public void DeinitRenderTexture()
        {
            Camera.targetTexture = null;
            if (RenderTexture != null)
            {
                RenderTexture.Release();
                RenderTexture = null;
            }
        }

        /// Replaces the animation shown by a copy of this help prefab.
        public void Set(GameObject helpPrefab)
        {
            if (_help != null)
            {
                Destroy(_help);
            }
            _help = helpPrefab.Inst(Container != null ? Container : transform);
        }
    }
}
