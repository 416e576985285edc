/*
 * Shows the victory window after a match. Initialize injects extra modules for the active magic
 * pouch and cryptex content and toggles the stories badge. In the level editor it also replaces
 * the header with the move count. Every button plays a sound and closes the window, but Close does
 * nothing while a cryptex state animation has the window busy. Closing raises WinUIClosedEvent.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.Cryptex;
using LoadableContent.Cryptex.UI;
using LoadableContent.MagicPouch;
using LoadableContent.Story;
using Match3;
using UI.Components.Module;
using Utils;
using TMPro;
using UI.WorldScreen;
using UnityEngine;

namespace UI.VictoryUI
{
    public class VictoryUI : WindowUIBase
    {
        public LocalizedTextModule Header;
        public GameObject StoriesGo;
        public TextMeshProUGUI StoriesText;

        public UIModuleInjector ModuleInjector;

        /// <summary>
        /// Set while the cryptex state animation runs and cleared by its completion callback. While
        /// it is true, Close is ignored.
        /// </summary>
        private bool _busy;

        public void OnLikeClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            // A click while busy still plays the sound but leaves the window open.
            Close();
        }

        public void OnDislikeClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            Close();
        }

        public void OnNextClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            Close();
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // Raised after base closing logic, so listeners see a window that has already closed.
            UIEventManager.OnEventAction(new WinUIClosedEvent());
        }

        public WindowUIBase Initialize(Match3ContextBase context)
        {
            // Base setup runs first so GameSession is ready for the injections below.
            Initialize();

            MagicPouchModel magicPouch = context.GetActiveContentModel<MagicPouchModel>();

            // The pouch module is added only when the model exists and its UntakenRewards is not
            // null.
            if (magicPouch?.UntakenRewards != null)
            {
                ModuleInjector.Inject(GameSession, magicPouch.GetInjection(this));
            }

            CryptexModel cryptex = context.GetActiveContentModel<CryptexModel>();

            if (cryptex != null)
            {
                var injection = cryptex.GetInjection(this);
                ModuleInjector.Inject(GameSession, injection, module =>
                {
                    // The animations wait until the window has finished tweening in. Progress
                    // starts 1 s later, and a state change starts its animation 2 s later.
                    onTweenedIn += () =>
                    {
                        StartCoroutine(Timeout(1f, ((CryptexModule)module).AnimateProgress));
                        
                        if (cryptex.StateChange)
                        {
                            // Raised before the 2 s wait, so clicks during the delay cannot close
                            // the window before the state animation ends.
                            _busy = true;

                            StartCoroutine(Timeout(2f, () => ((CryptexModule)module).AnimateState(() => _busy = false)));
                        }
                    };
                });
            }

            // Shown only for Saga matches whose filtered story lookup returns non-null. The badge
            // count is always 1 here.
            var showStories = context.Type == Match3ContextType.Saga && context.GetActiveContentModels<StoryModel>(model => model.CanGainCoins()) != null;
            SetStoriesWidget(showStories, 1);

            if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
            {
                //Temp ui for LE testers.
                int moves = M3Core.Instance.CreateGameResults(false).turnsUsed;
                // The header key is replaced with literal text such as "Moves: 23".
                Header.UpdateKey("Moves: " + moves);
            }

            return this;
        }

        public void SetStoriesWidget(bool state, int count)
        {
            // Windows without a stories widget skip it quietly.
            if (StoriesGo == null)
            {
                return;
            }
            
            StoriesGo.SetActive(state);
            
            if (state && StoriesText != null)
            {
                StoriesText.text = "+" + count;
            }
        }

        public override void Close()
        {
            if (!_busy)
            {
                base.Close();
            }
        }
    }
}
