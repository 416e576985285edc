/*
 * Shows one pre-level booster slot and handles taps on it. GetCurrentState folds item counts,
 * unlock progress, free-booster rules and the selection marker into one State. UpdateView turns
 * that State into active objects, tints, a countdown and a count label. Selection lives only in
 * whether go_selected is active, so SetSelected sets that object before refreshing. Init has to
 * run before the members that read the template, context and item states; OnItemCountChanged
 * refreshes the slot when its item count changes.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using DG.Tweening;
using Events.UIEvents;
using Match3;
using System;
using TMPro;
using UI.Common.Timer;
using UI.Components.Tooltip;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using static Utils.TimeFormat;

namespace UI.ExitLevelUI.SelectLevelUI
{
    public class StartBoosterSlotUI : MonoBehaviour
    {
        public StartBoosterType type;
        public TextMeshProUGUI lbl_count;
        public GameObject go_selected;
        public GameObject go_locked;
        public GameObject go_unlocked;
        public GameObject go_countRoot;
        public GameObject go_checkmark;
        public GameObject go_free;
        public GameObject go_infinite;
        public Image img_icon;
        public Image img_bg;
        public Material mat_grayscale;
        public LocalizedTextModule TooltipLocalizer;
        public TimerComponentProxy TimerProxy;
        public GameObject go_buy;

        /// <summary>
        /// State of the booster item itself, while _itemStateTransient is the same item under a
        /// "transient_" prefixed ID whose count drives the free states.
        /// </summary>
        private ItemState _itemState;
        private ItemState _itemStateTransient;
        public TooltipComponentProxy Tooltip;
        public TooltipBase TextTooltip;
        private GameSession _gameSession;
        private StartBoosterTemplate _boosterTemplate;
        private IDisposable _timer;
        private Match3ContextBase _match3Context;
        private Sequence tooltipShowSequence;

        private enum State
        {
            Locked,
            Free,
            LockedFree,
            Tutorial,
            Infinite,
            Normal,
            Empty,
            Selected
        }

        /// <summary>
        /// Checks run in this priority: Infinite, Selected, LockedFree, Locked, Tutorial, Free,
        /// Normal, Empty. An infinite booster therefore reports Infinite even when selected, and a
        /// locked booster with free copies reports LockedFree rather than Locked.
        /// </summary>
        private State GetCurrentState()
        {
            if (_itemState.IsInfinite())
            {
                return State.Infinite;
            }

            if (IsSelected)
            {
                return State.Selected;
            }
            
            var isLocked = !StartBoostersInfo.IsBoosterUnlocked(_gameSession.PlayerProgress, _boosterTemplate, _match3Context.CanShowBoostersTutorial);
            // Free needs both the context allowing free boosters and a positive transient count,
            // the same test HasFree uses.
            var isFree = _match3Context.CanUseFreeBoosters && _itemStateTransient.Count > 0;
            if (isLocked && isFree)
            {
                return State.LockedFree;
            }

            if (isLocked)
            {
                return State.Locked;
            }
            
            // Tutorial is checked before Free and Normal, so an unlocked booster in its tutorial
            // shows as free whatever its counts are.
            if (StartBoostersInfo.IsTutorialFree(_gameSession, _boosterTemplate.BoosterId, _match3Context.CanShowBoostersTutorial))
            {
                return State.Tutorial;
            }

            if (isFree)
            {
                return State.Free;
            }

            if (_itemState.Count > 0)
            {
                return State.Normal;
            }

            return State.Empty;
        }

        /// <summary>
        /// Reads the view object itself; no separate selected flag is kept.
        /// </summary>
        public bool IsSelected => go_selected.activeSelf;

        public void Init(GameSession gameSession, Match3ContextBase match3Context)
        {
            _gameSession = gameSession;
            _boosterTemplate = gameSession.FSM.State.GetStartBoosterTemplate((StartBoosterType)type);
            _match3Context = match3Context;
            
            _itemState = _gameSession.PlayerProgress.Items.GetItemState(_boosterTemplate.ItemId);
            // Free copies are counted under a separate item ID made by prefixing "transient_" to
            // the booster's item ID.
            _itemStateTransient = _gameSession.PlayerProgress.Items.GetItemState("transient_" + _boosterTemplate.ItemId);

            
            UpdateView();
            HideTooltip();
            // An infinite booster deselects itself after Duration seconds; OnDisable disposes the
            // subscription.
            if (_itemState.IsInfinite())
            {
                _timer = Observable
                    .Timer(TimeSpan.FromSeconds(_itemState.Duration()))
                    .Subscribe(l =>
                    {
                        SetSelected(false);
                    });
            }
        }

        private void OnDisable()
        {
            _timer?.Dispose();
            HideTooltip();
        }

        private void UpdateView()
        {
            var state = GetCurrentState();
            // Infinite also shows the selected frame, but the checkmark appears only for an
            // explicit Selected state.
            go_selected.SetActive(state == State.Selected || state == State.Infinite);
            go_checkmark.SetActive(state == State.Selected && state != State.Infinite);
            if (go_locked != null)
            {
                go_locked.gameObject.SetActive(state == State.Locked || state == State.LockedFree);
            }
            // Only Locked gets the grayscale material; LockedFree keeps the normal material but
            // shares the faded icon and background tints.
            img_icon.material = state == State.Locked ? mat_grayscale : null;
            img_icon.color = state == State.Locked || state == State.LockedFree
                                 ? new Color(1, 1, 1, 0.6f)
                                 : Color.white;
            img_bg.color = state == State.Locked || state == State.LockedFree
                               ? new Color(0.95f, 0.95f, 0.95f, 1f)
                               : Color.white;
            if (go_free != null)
            {
                go_free.SetActive(state == State.Tutorial || state == State.Free || state == State.LockedFree);
            }

            go_infinite.SetActive(state == State.Infinite);
            TimerProxy.gameObject.SetActive(state == State.Infinite);
            if (state == State.Infinite)
            {
                TimerProxy.Formatter = SecondsToDurationTimerMinutes;
                TimerProxy.Countdown(_itemState.Duration);
            }

            // The count includes transient copies only when the context allows free boosters.
            var count = _gameSession.PlayerProgress.Items.GetItemCountWithTransient(_boosterTemplate.ItemId, _match3Context.CanUseFreeBoosters);
            // Without a buy button, Empty shows the count root with a "+" label; with one, the buy
            // button takes its place. Because && binds tighter than ||, Locked shows the count
            // only when count is above zero.
            if (go_buy == null)
            {
                go_countRoot.SetActive(state == State.Normal || state == State.Empty || state == State.Locked && count > 0);
            }
            else
            {
                go_countRoot.SetActive(state == State.Normal || state == State.Locked && count > 0);
                go_buy.SetActive(state == State.Empty);
            }
            // States not listed here keep whatever label text they had before.
            switch (state)
            {
                case State.Normal:
                case State.Locked:
                    lbl_count.text = count.ToString();
                    break;
                case State.Empty:
                    lbl_count.text = "+";
                    break;
                case State.Selected:
                    lbl_count.text = string.Empty;
                    break;
            }
        }

        public void SetSelected(bool isSelected)
        {
            // The marker has to change before UpdateView, because GetCurrentState reads selection
            // from it.
            go_selected.SetActive(isSelected);
            UpdateView();
           
            if (isSelected)
            {
                // Only selecting raises the event; deselecting is silent.
                UIEventManager.OnEvent(new SelectLevelBoosterSelected(_boosterTemplate.BoosterId));
            }
        }

        public void OnClick()
        {
            _gameSession.FSM.State.PlayButtonSound();
            var state = GetCurrentState();
            switch (state)
            {
                case State.Locked:
                case State.LockedFree:
                    {
                        var key = "popup.brief.booster_locked";
                        // The tooltip shows RequiresLevel plus one, e.g. a stored 4 appears as
                        // "5".
                        var args = new[] { (_boosterTemplate.RequiresLevel + 1).ToString() };
                        if (TooltipLocalizer != null)
                        {
                            TooltipLocalizer.UpdateKey(key, args);
                        }
                        if (TextTooltip != null)
                        {
                            TextTooltip.Initialize(key, args);
                        }
                        OpenTooltip();
                        break;
                    }
                // A tap always selects an infinite slot; a tap can't clear it, since
                // GetCurrentState reports Infinite before Selected.
                case State.Infinite:
                    SetSelected(true);
                    break;
                case State.Selected:
                    SetSelected(false);
                    break;
                case State.Free:
                case State.Tutorial:
                case State.Normal:
                    SetSelected(true);
                    break;
                // An empty slot opens the purchase popup, and when that closes TrySelect selects
                // the slot if it is now usable.
                case State.Empty:
                    BuyBooster();
                    break;
            }
        }

        /// <summary>
        /// Selects only from Free, Tutorial or Normal; locked, empty, infinite and already selected
        /// slots are left as they are.
        /// </summary>
        public void TrySelect()
        {
            var state = GetCurrentState();

            switch (state)
            {
                case State.Free:
                case State.Tutorial:
                case State.Normal:
                    SetSelected(true);
                    break;
            }
        }

        private void BuyBooster()
        {
            _match3Context.OpenBuyBoosterPopup(_boosterTemplate, OnBuyBoostersClosed);
        }

        private void OnBuyBoostersClosed()
        {
            TrySelect();
        }

        private void OpenTooltip()
        {
            if (Tooltip != null)
                Tooltip.Show();
            if (TextTooltip != null)
                TextTooltip.Show();
        }

        private void HideTooltip()
        {
            if (Tooltip != null)
                Tooltip.ForceHide();
            if (TextTooltip != null)
                TextTooltip.Hide(false);
        }

        /// <summary>
        /// Events that arrive before Init are ignored, and only the booster's own item ID triggers
        /// a refresh.
        /// </summary>
        public void OnItemCountChanged(ItemCountChangedEvent e)
        {
            if (_boosterTemplate == null)
                return;

            if (e.ID == _boosterTemplate.ItemId)
            {
                UpdateView();
            }
        }

        public bool HasFree()
        {
            return _match3Context.CanUseFreeBoosters && _itemStateTransient.Count > 0;
        }

    }
}
