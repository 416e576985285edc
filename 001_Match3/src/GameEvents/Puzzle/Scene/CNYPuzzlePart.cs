/*
 * Puzzle piece holding its id, renderer, 2D collider and an optional coin. Renderer and collider
 * states are kept opposite, so a completed part is drawn without taking input, while a hidden part
 * still takes input. Each part has at most one coin instance, spawned at its coin root.
 */
using Weldavo.Core;
using UnityEngine;

namespace GameEvents.Puzzle.Scene
{
    public class CNYPuzzlePart : CNYPuzzleElement
    {
        public int Id;
        public Collider2D Collider;

        private GameObject _coinInstance;
        public bool Visible;

        public Transform CoinRoot;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(GetCoinRoot().position, 0.1f);
        }

        /// <summary>
        /// The Collider and MeshRenderer are filled from the same object only when they are unset.
        /// </summary>
        private void OnValidate()
        {
            if (Collider == null)
            {
                Collider = GetComponent<Collider2D>();
            }

            if (MeshRenderer == null)
            {
                MeshRenderer = GetComponent<MeshRenderer>();
            }
        }

        public bool IsVisible()
        {
            return Visible;
        }

        public void SetVisibility(bool state)
        {
            MeshRenderer.enabled = state;
            SetColliderState(!state);
            Visible = state;
        }

        public Transform GetCoinRoot()
        {
            // Falls back to the part's own transform when no coin root was created.
            return CoinRoot != null ? CoinRoot : transform;
        }

        public Transform InsertCoin(GameObject prefab)
        {
            if (prefab == null)
            {
                return null;
            }

            // Returns the existing coin instead of spawning a second one.
            if (_coinInstance != null)
            {
                return _coinInstance.transform;
            }

            _coinInstance = InstantiateProxy.Inst(prefab, GetCoinRoot().position, Quaternion.identity);
            // DontSave keeps the spawned coin out of saved scenes.
            _coinInstance.hideFlags = HideFlags.DontSave;
            return _coinInstance.transform;
        }

        public void SetColliderState(bool state)
        {
            Collider.enabled = state;
        }

        public void SetCoinVisibility(bool state)
        {
            if (_coinInstance == null)
            {
                return;
            }

            _coinInstance.gameObject.SetActive(state);
        }
    }
}
