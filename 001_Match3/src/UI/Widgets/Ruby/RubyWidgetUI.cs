/*
 * Shows the player's ruby count and can open the bank on click. Initialize reads the current count
 * from the player's items. After that, only ItemCountChangedEvent events whose ID matches the ruby
 * item id update the text, using the count carried in the event.
 */
using System;
using Analytics.Events;
using Events.UIEvents;
using TMPro;
using UI.Widgets;
using UI.Widgets.Ruby;
using UnityEngine;
using Utils;

namespace UI.Widgets.Ruby
{
    public class RubyWidgetUI : WidgetPanel
    {
        public TextMeshProUGUI Count;

        private string _mode;
        private bool _openBankOnClick;

        /// <summary>
        /// Static and read once from Constants.Items.Ruby; it is used both for the initial lookup
        /// and for matching event IDs.
        /// </summary>
        private static String ruby = Constants.Items.Ruby;
        
        private Action _open;

        public void Initialize(string mode, bool openBankOnClick, Action open)
        {
            _mode = mode;
            _open = open;
            _openBankOnClick = openBankOnClick;
            UpdateCount(GameSession.PlayerProgress.Items.GetItemCount(ruby));
        }

        public void OnClick()
        {
            // When openBankOnClick is false, a click does nothing. Otherwise a bank analytics
            // event is dispatched first, with the mode, "SHOW", the current level index and
            // "WIDGET". The open callback runs after it.
            if (_openBankOnClick)
            {
                GameSession.BGSEventDispatcher.DispatchEvent(new BankEvent(_mode, "SHOW", GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex, "WIDGET"));
                _open?.Invoke();
            }
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            if (e is ItemCountChangedEvent @event)
            {
                if (@event.ID.Equals(ruby))
                {
                    UpdateCount(@event.Count);
                }
            }
        }

        private void UpdateCount(int count)
        {
            Count.text = count.ToString();
        }
    }
}
