/*
 * Lets alpha tweens drive a UI Image through IAlphaAdapter by reading and writing its color alpha.
 */
using Weldavo.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    public class ImageAlphaAdapter : MonoBehaviour, IAlphaAdapter
    {
        public Image Image;
        
        /// <summary>
        /// In the editor, fills Image from the same GameObject when it is unassigned.
        /// </summary>
        private void OnValidate()
        {
            if (Image == null)
            {
                Image = GetComponent<Image>();
            }
        }


        public void SetAlpha(float alpha)
        {
            // Color is a struct, so the changed copy must be assigned back to Image.color.
            Image.color = Image.color.WithAlpha(alpha);
        }

        public float GetAlpha()
        {
            return Image.color.a;
        }
    }
}
