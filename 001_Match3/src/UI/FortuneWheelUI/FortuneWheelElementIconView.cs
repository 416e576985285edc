/*
 * Sets a sector label: null or empty text hides the text object and leaves its old string
 * untouched, otherwise it shows the text object and sets the text.
 */
using UnityEngine;
using TMPro;

namespace UI.FortuneWheelUI
{
    public class FortuneWheelElementIconView : MonoBehaviour
    {
        public TextMeshProUGUI Text;

        public void SetText(string text)
        {
            bool isTextVisible = !string.IsNullOrEmpty(text);
            Text.gameObject.SetActive(isTextVisible);

            if (isTextVisible)
            {
                Text.text = text;
            }
        }
    }
}
