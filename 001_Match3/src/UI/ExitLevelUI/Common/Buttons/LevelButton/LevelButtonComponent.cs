/*
 * Switches a level button's visuals. SetState shows the active or passed object, and shows the
 * text object for either of those states; any other state hides all three. SetText writes one
 * value into every numeric label. The animation methods either enable and rebind the animator to
 * replay from its default state, or disable it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.ExitLevelUI.Common.Buttons.LevelButton
{
    public class LevelButtonComponent : MonoBehaviour
    {
        [SerializeField] 
        private GameObject _active;
        
        [SerializeField]
        private GameObject _passed;
        
        [SerializeField]
        private GameObject _text;

        [SerializeField]
        public Animator _animator;
        
        [SerializeField]
        private List<TextMeshProUGUI> _numerics = new List<TextMeshProUGUI>();

        public void SetText(string value)
        {
            foreach (var text in _numerics)
            {
                text.text = value;
            }
        }
        
        public void SetState(LevelButtonState state)
        {
            _active.SetActive(state == LevelButtonState.Active);
            _passed.SetActive(state == LevelButtonState.Passed);
            _text.SetActive(state == LevelButtonState.Active || 
                            state == LevelButtonState.Passed);
        }

        public void SetAnimationAppear(LevelButtonState state)
        {
            _animator.enabled = true;
            // Rebind resets the animator to its default state, so the appear animation restarts
            // from the beginning.
            _animator.Rebind();
        }
        
        public void SetAnimationPassive()
        {
            _animator.enabled = false;
        }
    }
}
