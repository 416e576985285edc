/*
 * Shows loading progress as a percentage label plus a list of bar segment objects, each switched
 * on once progress reaches its own threshold. SetState stores the 0–1 value and redraws, Clear
 * resets to zero, and AutoPercentSet spreads the thresholds evenly by list position.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Utils;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace UI.GameLoadingUI
{
    public class GameloadingProgressBarView : MonoBehaviour
    {
        [SerializeField] private List<BarState> _barStates = new List<BarState>();

        public TextMeshProUGUI Text;

        public float Current = 0f;

        [Button]
        public void Clear()
        {
            SetState(0);
        }

        [Button]
        public void AutoPercentSet()
        {
            for (var i = 0; i < _barStates.Count; i++)
            {
                var state = _barStates[i];
                // With four states the thresholds become 0, 0.25, 0.5 and 0.75, so the first
                // segment stays lit even at zero progress.
                var percent = i / (float) _barStates.Count;
                state.Percent = percent;
            }
        }

        public void SetState(float state)
        {
            if (LanguageUtils.IsCurrentLanguageArial())
            {
                Text.gameObject.SetActive(false);
            }

            Current = state;
            // A state of 0.457 shows as "45%", because the value is floored rather than rounded.
            Text.text = $"{Mathf.FloorToInt(state * 100)}%";
            foreach (var barState in _barStates)
            {
                barState.Go.SetActive(barState.Percent <= state);
            }
        }

        [System.Serializable]
        private class BarState
        {
            public float Percent;

            public GameObject Go;
        }
    }
}
