/*
 * Collects event chain entries, then on ExecuteChain sorts them with an order table built from the
 * session's chain config, wraps them in a Chain and runs it. Per-frame updates, resumes and UI
 * events reach the running chain through this manager, and each forwarder does nothing while there
 * is no chain. After execution the pending list is cleared, and later entries go into the live
 * chain through TryInsertEntry.
 */
using System;
using Events.UIEvents;
using LoadableContent.Core;
using SelfOrderableEventChain.Chain;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Resumers;
using SelfOrderableEventChain.Sorting;
using SelfOrderableEventChain.Table;

namespace Welrafen.MCMU.Managers
{
    public class EventChainManager
    {
        private readonly GameSession _gameSession;
        private Chain _chain;
        private ChainSorter _chainSorter;
        public UnsortedChain EventsChain = new UnsortedChain();

        public EventChainManager(GameSession gameSession)
        {
            _gameSession = gameSession;
        }

        public void ExecuteChain()
        {
            var orderTable = new OrderTable(_gameSession.Config.Chain.Entries);
            // The sorter is created only on the first call, so it keeps that call's order table
            // while each new Chain gets a fresh one.
            if (_chainSorter == null)
            {
                _chainSorter = new ChainSorter(orderTable);
            }

            _chain = new Chain(_chainSorter.Sort(EventsChain), orderTable, _gameSession);
            _chain.Execute();
            // Cleared after Execute so the next ExecuteChain does not run the same entries again.
            EventsChain.Clear();
        }

        public void OnUpdate()
        {
            _chain?.OnUpdate();
        }

        public void ResumeChain(ChainResumer resumer)
        {
            _chain?.Resume(resumer);
        }

        /// <summary>
        /// Drops the running chain and all pending entries but keeps the sorter.
        /// </summary>
        public void Clear()
        {
            _chain = null;
            EventsChain = new UnsortedChain();
        }

        public bool Any() => _chain != null && _chain.Any();

        public void ResumeOrAction(ChainResumer resumer, Action alternative)
        {
            if (Any())
            {
                ResumeChain(resumer);
                return;
            }

            alternative?.Invoke();
        }

        public void OnUIEvent(UIEventBase eve)
        {
            _chain?.Current?.OnUIEvent(eve);
        }

        /// <summary>
        /// Does nothing before the first ExecuteChain or after Clear.
        /// </summary>
        public void TryInsertEntry(ChainEntryBase entry)
        {
            _chain?.TryAdd(entry, _chainSorter);
        }

        public void AddChainEntriesFromLCModel(LCModel model)
        {
            // Entries are added only in the TownSupreme state, with Welcome entries added before
            // Town entries.
            if (_gameSession.FSM.State is TownSupreme)
            {
                model.AddEntriesToEventChain(EventChainAggregator.EventChainAggregateState.Welcome, TryInsertEntry, false);
                model.AddEntriesToEventChain(EventChainAggregator.EventChainAggregateState.Town, TryInsertEntry, false);
            }
        }
    }
}
