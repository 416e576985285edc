/*
 * Shows one building-requirement row: the current amount, a "/full" total, a find-or-completed
 * marker and a highlight for unmet rows. Highlight swaps TextCurrent's font material and records
 * the state. Animate punch-scales the TextFull parent only while that state is set. ToNormal,
 * which also runs on disable, restores the material cached in Awake and clears the state.
 */
using System;
using Utils;
using Weldavo.Core.Common;
using DG.Tweening;
using TMPro;
using Sirenix.OdinInspector;
using UI;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Constants = Utils.Constants;
using Welrafen.MCMU.Utils;

namespace LoadableContent.Expeditions.UI.Building
{
    public class BuildListViewElement : ImageView
    {
        public Action Callback;
        public TextMeshProUGUI TextCurrent;
        public TextMeshProUGUI TextFull;
        private Tween _animation;

        public GameObject Find;
        public GameObject Completed;

        private bool _highlighted;

        private Material _normal;

        /// <summary>
        /// For example, Set(3, 10) shows "3" and "/10".
        /// </summary>
        public void Set(int current, int full)
        {
            TextCurrent.text = current.ToString();
            TextFull.text = $"/{full}";
        }

        [UIAction]
        public void OnClick()
        {
            Callback?.Invoke();
        }

        void Awake()
        {
            // Caches the prefab's font material so Highlight and ToNormal can restore it later.
            _normal = TextCurrent.fontMaterial;
        }

        public void Highlight(bool state, Material material)
        {
            // Under the Arial language the material is left unchanged, but the highlighted flag is
            // still recorded, so Animate keeps working.
            if (!LanguageUtils.IsCurrentLanguageArial())
            {
                TextCurrent.fontMaterial = state ? material : _normal;
            }
            _highlighted = state;
        }

        Tweener tween;
        
        public void Animate()
        {
            if (_highlighted)
            {
                // Finishing a running punch first makes the next punch start from the unpunched
                // scale instead of stacking on the current offset.
                if(tween != null && tween.IsComplete() == false)
                    tween.Complete();
                
                tween = TextFull.transform.parent.DOPunchScale(0.15f * Vector3.one, 1, 1);
            }
        }

        public void ToNormal()
        {
            TextCurrent.transform.localScale = Vector3.one;

            if (!LanguageUtils.IsCurrentLanguageArial())
            {
                TextCurrent.fontMaterial = _normal;
            }
            TextCurrent.transform.DOKill();
            _highlighted = false;
        }

        void OnDisable()
        {
            ToNormal();
        }

        public void SetCompletedState(bool state)
        {
            Find.SetActive(!state);
            Completed.SetActive(state);
        }
    }
}
