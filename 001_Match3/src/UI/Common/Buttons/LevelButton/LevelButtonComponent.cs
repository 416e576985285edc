/*
 * Drives the visuals of one level button: its number text across a list of TextMeshPro labels, the
 * state objects for unavailable, active and passed, and an Animator that is either switched on and
 * rebound so it plays from its start or switched off to hold still.
 */
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.Extensions;
using TMPro;
using UnityEngine;

namespace UI.Common.Buttons.LevelButton
{
    public class LevelButtonComponent : ButtonComponent
    {
        [SerializeField] private GameObject _unavailable;
        [SerializeField] private GameObject _active;
        [SerializeField] private GameObject _passed;
        [SerializeField] private GameObject _text;
        
        [SerializeField] public Animator _animator;

        [SerializeField] private List<TextMeshProUGUI> _numerics = new List<TextMeshProUGUI>();
        
        
        public void SetText(string value)
        {
            // The same text is written to every label in the list.
            _numerics.Do(tmP => tmP.text = value);
        }

        public void SetState(LevelButtonState state)
        {
            // _unavailable may be left unassigned, while _active, _passed and _text are used
            // without a check.
            if (_unavailable != null)
            {
                _unavailable.SetActive(state == LevelButtonState.Unavailable);
            }
            
            _active.SetActive(state == LevelButtonState.Active);
            _passed.SetActive(state == LevelButtonState.Passed);
            // The number is shown for Active and Passed and hidden for Unavailable.
            _text.SetActive(state == LevelButtonState.Active || state == LevelButtonState.Passed);
        }

        public void SetAnimationAppear(LevelButtonState state)
        {
            _animator.enabled = true;
            // Rebind returns the Animator to its initial state, so the appear animation starts
            // again from the beginning.
            _animator.Rebind();
        }

        public void SetAnimatorState(bool state)
        {
            _animator.enabled = state;
        }

        public void SetAnimationPassive()
        {
            _animator.enabled = false;
        }
        
    }
}
