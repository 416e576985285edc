using Weldavo.Core.Helpers;
using UnityEngine;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    public class SpriteRendererAlphaAdapter : MonoBehaviour, IAlphaAdapter
    {
        public SpriteRenderer SpriteRenderer;

        private void OnValidate()
        {
            if (SpriteRenderer == null)
            {
                SpriteRenderer = GetComponent<SpriteRenderer>();
            }
        }


        public void SetAlpha(float alpha)
        {
            SpriteRenderer.color = SpriteRenderer.color.WithAlpha(alpha);
        }

        public float GetAlpha()
        {
            return SpriteRenderer.color.a;
        }
    }
}
