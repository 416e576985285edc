using UnityEngine;

namespace UI.Components
{
    /// The camera that renders the screens.
    [RequireComponent(typeof(Camera))]
    public class UICamera : MonoBehaviour
    {
        public static UICamera Instance { get; private set; }

        public Camera Camera { get; private set; }

        private void Awake()
        {
            Instance = this;
            Camera = GetComponent<Camera>();
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }
    }
}
