/*
 * Runs a queue of chain entries one at a time. Execute takes the first entry of the list as
 * Current and enters it. Instant entries complete at once; others wait until Resume is called,
 * directly or through a resumer the entry accepts. Completion can hide or show the level loader
 * according to the order table's data for the entry. Then the entry exits, is removed and the next
 * one starts. Entries can be added with TryAdd only while one is running, and the list is
 * re-sorted after each add.
 */
using System.Collections.Generic;
using System.Text;
using Weldavo.Core.Extensions;
using Configs;
using Events.UIEvents;
using Helpers.Log;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Resumers;
using SelfOrderableEventChain.Sorting;
using SelfOrderableEventChain.Table;
using UI;
using UI.LevelLoadingUI;
using UI.TownMainUI;
using UniRx;
using UnityEngine;

namespace SelfOrderableEventChain.Chain
{
    public class Chain
    {
        private ChainEntryBase _current;
        /// <summary>
        /// Pending entries in run order; the first one is Current while it runs. Set to null once
        /// the list empties.
        /// </summary>
        private List<ChainEntryBase> _list;
        private readonly OrderTable _orderTable;
        private readonly GameSession _gameSession;

        public Chain(
            List<ChainEntryBase> list,
            OrderTable orderTable, GameSession gameSession)
        {
            _list = list;
            _orderTable = orderTable;
            _gameSession = gameSession;
        }

        public ChainEntryBase Current
        {
            get => _current;
            set => _current = value;
        }

        public void OnUpdate()
        {
            if (Current != null)
            {
                Current.OnUpdate();
            }
        }
        
        public bool Any()
        {
            return Current != null;
        }
        
        /// <summary>
        /// When the list is empty it is set to null, so later Execute calls return at once.
        /// </summary>
        public void Execute()
        {
            if (_list == null)
            {
                return;
            }
            
            var current = _list.FirstOrDefault();
            
            if (current == null)
            {
                _list = null;
                return;
            }
            
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(LogHelper.Colorize(Color.red, string.Format("Execute chain entry id = {0} \n", current.Id)));
            sb.AppendLine("------------------");
            foreach (var item in _list)
            {
                sb.AppendLine(item.Id.ToString());
            }
            sb.AppendLine("------------------");
            LogHelper.Log(LogLevel.Debug, sb.ToString());

            Current = current;
            OnBegin(current);

            // Instant entries resume right away, which can chain through several entries within a
            // single call.
            if (current.IsInstant())
            {
                Resume();
            }
        }

        private void OnBegin(ChainEntryBase entry)
        {
            // Entries flagged HideLoader hide a visible LevelLoadingUI before they enter.
            if (_orderTable.GetData(entry.Id).HideLoader)
            {
                LevelLoadingUI loader = UiManager.GetUI<LevelLoadingUI>(false);

                if (loader != null && loader.IsVisible())
                {
                    loader.Hide();
                    LogHelper.Log(LogLevel.Editor, "Hide loader + " + entry.Id);
                }
            }

            // The entry receives the session and this chain before OnEnter, so it can resume the
            // chain itself.
            entry.SetContext(_gameSession, this).OnEnter();
        }

        private void OnComplete(ChainEntryBase entry, System.Action complete)
        {
            ChainConfig.ChainElement data = _orderTable.GetData(entry.Id);

            // HideLoaderOnComplete is applied only when PostLoader is not set.
            if (data.HideLoaderOnComplete && !data.PostLoader)
            {
                LevelLoadingUI loader = UiManager.GetUI<LevelLoadingUI>(false);
                
                if (loader != null && loader.IsVisible())
                {
                    loader.Hide();
                    LogHelper.Log(LogLevel.Editor, "Hide loader OnComplete + " + entry.Id);
                }
            }

            // PostLoader shows the loader and delays completion to the next frame, so the loader
            // is up before the next entry starts.
            if (data.PostLoader)
            {
                ScreenUIBase.InitializeAndShow<LevelLoadingUI>(_gameSession);
                LogHelper.Log(LogLevel.Editor, "show loader " + entry.Id);
       
                Observable.NextFrame().Subscribe(unit => { complete.Invoke(); });
            } else
            {
                complete.Invoke();     
            }
        }

        public void Resume()
        {
            // After optional loader handling the current entry exits, is removed from the list,
            // and the next entry is executed.
            OnComplete(Current, () =>
            {
                Current.OnExit();
                _list.Remove(Current);
                Current = null;

                Execute();
            });
        }

        public void Resume(ChainResumer resumer)
        {
            if (Current == null)
            {
                return;
            }

            // The entry decides whether this resumer can end it; otherwise the call is ignored.
            if (Current.CanResume(resumer))
            {
                LogHelper.LogFormat(LogLevel.Debug, "--- Resume by {0} ---", resumer.GetType().ToString());
                Resume();
            }
        }

        public void TryAdd(ChainEntryBase entry, ChainSorter sorter)
        {
            // Adds only while an entry is running; an entry whose Id is already queued is not
            // added. The sorter's returned list replaces _list.
            if (Any())
            {
                bool exist = _list.Exists(inner => inner.Id == entry.Id);

                if (!exist)
                {
                    _list.Add(entry);
                    _list = sorter.Sort(_list);
                }
            }
        }
    }
}
