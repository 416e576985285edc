/*
 * Tints a dialogue character's images darker or back to normal, and mirrors the character to face
 * inward from its side. Images fills itself from child Image components when the list is empty.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using UnityEngine;
using UnityEngine.UI;

namespace UI.DialoguesUI
{
    public class DialogueCharacter : MonoBehaviour
    {
        public List<Image> Images;

        

        private void OnValidate()
        {
            if (Images == null || Images.Count == 0)
            {
                Images = GetComponentsInChildren<Image>().ToList();
            }
        }

        public void AnimeDarkness(bool state)
        {
            Images.Do_iter(i => { UIHelper.TweenUIElementColor(i, GetColorByState(state), 0.5f, 0f); });
        }

        public void AnimeDarknessInstant(bool state)
        {
            Images.Do_iter(i => { i.color = GetColorByState(state); });
        }
        
        /// <summary>
        /// When state is true, the lerp at 0.5 gives mid-grey (0.5, 0.5, 0.5), which multiplies the
        /// sprites to half brightness. When false it gives white, which leaves the sprite colours
        /// unchanged.
        /// </summary>
        private Color GetColorByState(bool state)
        {
            var iterator = state ? 0.5f : 0.0f;
            return Color.Lerp(Color.white, Color.black, iterator);
        }

        public void SetPosition(DialogueTemplate.CharacterPosition position)
        {
            // A Left position keeps scale x at 1. Every other position sets it to -1, which
            // mirrors the whole character horizontally.
            transform.localScale = new Vector3(position == DialogueTemplate.CharacterPosition.Left ? 1f : -1f, 1f, 1f);
        }
    }
}
