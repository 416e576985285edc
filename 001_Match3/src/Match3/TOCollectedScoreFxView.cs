/*
 * Fills the collected-score popup with an icon sprite loaded by path and "+score" text, then fires
 * an animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UI;

namespace Match3
{
    public class TOCollectedScoreFxView : MonoBehaviour
    {
        [SerializeField] private Image _iconImage;
        [SerializeField] private TextMeshProUGUI _scoreText;
        [SerializeField] private Animator _animator;

        public void Initialize(string icon, int score, bool isBonuses)
        {
            _iconImage.sprite = Utils.ResourcesHelper.LoadSprite(icon);
            _scoreText.text = "+" + score.ToString();

            // The trigger is "bonuses" or "color". These strings must match trigger parameters in
            // the prefab's Animator, or no animation is triggered.
            string trigger = "bonuses";
            if (!isBonuses)
                trigger = "color";

            _animator.SetTrigger(trigger);
        }
    }
}
