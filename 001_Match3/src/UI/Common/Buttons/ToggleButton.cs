/*
 * Shows a two-state button by switching a pair of state objects and the sprite of its image. Each
 * of these targets is skipped when unassigned. In the editor, OnValidate takes the Image on this
 * object when none is set, and uses that image's current sprite as the enabled sprite when none is
 * given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.Buttons
{
    public class ToggleButton  : MonoBehaviour
    {
        public Button Button;
        public GameObject EnabledState;
        public GameObject DisabledState;
        
        public Image ButtonImage;
        public Sprite EnabledStateSprite;
        public Sprite DisabledStateSprite;

        private void OnValidate()
        {
            if (ButtonImage == null)
            {
                ButtonImage = GetComponent<Image>();
            }

            if (EnabledStateSprite == null && ButtonImage != null)
            {
                EnabledStateSprite = ButtonImage.sprite;
            }
        }

        public void SetState(bool state)
        {
            if (EnabledState != null)
            {
                EnabledState.SetActive(state);
            }
            
            if (DisabledState != null)
            {
                DisabledState.SetActive(!state);
            }
            
            if (ButtonImage != null)
            {
                // true selects EnabledStateSprite and false selects DisabledStateSprite.
                ButtonImage.sprite = state ? EnabledStateSprite : DisabledStateSprite;
            }
        }
    }
}
