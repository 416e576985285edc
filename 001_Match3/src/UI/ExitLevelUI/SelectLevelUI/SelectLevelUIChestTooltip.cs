/*
 * Pops up a short-lived tooltip listing a chest's rewards. Initialize hides it, stops any running
 * animation and fills one view per reward. Show then plays one grow, hold and shrink sequence and
 * ignores further calls until that sequence ends.
 */
using Weldavo.Core.Common;
using Weldavo.Core.Extensions;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Utils.LocaleData;

namespace UI.ExitLevelUI.SelectLevelUI
{
    public class SelectLevelUIChestTooltip : MonoBehaviour
    {
        private GameSession gameSession;
        [SerializeField] private List<ImageAndTextView> items;
        private Sequence sequence;

        public void Initialize(GameSession gameSession, List<Reward> rewards)
        {
            this.gameSession = gameSession;
            transform.localScale = Vector3.zero;
            gameObject.SetActive(false);
            // Killing the old sequence and clearing the field lets the next Show start fresh
            // instead of being ignored.
            if (sequence != null)
            {
                sequence.Kill();
                sequence = null;
            }
            SetRewards(rewards);
        }

        private void SetRewards(List<Reward> rewards)
        {
            // All views are hidden first, so views left over from a longer earlier list disappear;
            // rewards must not outnumber items, or items[i] throws.
            items.Do(a => { a.gameObject.SetActive(false); });
            for (int i = 0; i < rewards.Count; i++)
            {
                var description = RewardHelper.GetRewardDescription(rewards[i]);
                items[i].SetImageFromAtlas(description.Icon, null);
                items[i].SetText(description.Count.Localize());
                items[i].gameObject.SetActive(true);
            }
        }

        public void Show()
        {
            if (sequence != null)
                return;

            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            // Scales up over 0.2 s, holds 2 s and scales down over 0.2 s, 2.4 s in all; the final
            // callback hides the object and clears sequence so Show works again.
            sequence = DOTween.Sequence();
            sequence.Append(transform.DOScale(1.0f, 0.2f));
            sequence.AppendInterval(2.0f);
            sequence.Append(transform.DOScale(0.0f, 0.2f));
            sequence.AppendCallback(() =>
            {
                gameObject.SetActive(false);
                sequence = null;
            });
        }
    }
}
