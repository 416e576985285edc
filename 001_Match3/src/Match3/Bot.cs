using UnityEngine;

namespace Match3
{
    /// <summary>The bot that plays the levels by itself; a level that ends removes it.</summary>
    public class Bot : MonoBehaviour
    {
        private static Bot _instance;

        private void Awake()
        {
            _instance = this;
        }

        public static void DestroyBot()
        {
            if (_instance != null)
            {
                Destroy(_instance.gameObject);
                _instance = null;
            }
        }
    }
}
