using System;
using DG.Tweening;
using LoadableContent.Cryptex;
using UI.Cryptex.Progress;
using UnityEngine;
using UnityEngine.Serialization;
using Events;
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.MagicPouch;
using UI.ExitLevelUI.VictoryUI;
using TMPro;
using UI.Components.Module;
using Utils;
using Event = Events.Event;

namespace UI.ExitLevelUI.VictoryUI
{
    public class VictoryUI : WindowUIBase
    {
        #region Inspector

        public Weldavo.Core.ComponentProxy.Common.Text.LocalizedTextModule Header;
        public CryptexBarModuleProxy CryptexBar;

        public GameObject StoriesGo;

        public TextMeshProUGUI StoriesText;

        public UIModuleInjector ModuleInjector;
        #endregion

        #region Vars

        private bool _busy;
        
        #endregion

        #region UiCallback

        public void OnLikeClick()
        {         
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1));
            Close();
        }

        public void OnDislikeClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1));

            Close();
        }
        

        
        public void OnNextClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1));
            Close();
        }
        
        #endregion

        #region WindowUIBase

        protected override void OnClosed()
        {
            base.OnClosed();
            UIEventManager.OnEventAction.Invoke(new WinUIClosedEvent());
        }

        #endregion
        
        #region Public

        
        public WindowUIBase Initialize(Match3.Match3ContextBase context)
        {
            Initialize();
            
            var magicPouch = context.GetActiveContentModel<MagicPouchModel>();
            if (magicPouch?.UntakenRewards != null)
            {
                ModuleInjector.Inject(GameSession, magicPouch.GetInjection(this));
            }
            
            
            SetStoriesWidget(
                context.Type == Match3.Match3ContextType.Classic &&
                context.GetActiveContentModels<LoadableContent.Story.StoryModel>(a => a.CanGainCoins()).Count > 0,
                1);


            var cryptexModel = context.GetActiveContentModel<CryptexModel>();
            if (cryptexModel != null)
            {
                bool changeState = cryptexModel.StateChange;
                CryptexBar.Initialize(GameSession, cryptexModel, this, true, changeState);

                onTweenedIn += (() =>
                {
                    StartCoroutine(Timeout(1f, () => { CryptexBar.Component.AnimateProgress(); }));
                    if (changeState)
                    {
                        _busy = true;
                        StartCoroutine(Timeout(2f, () =>
                        {
                            CryptexBar.Component.AnimateState(() =>
                            {
                                _busy = false;
                            });
                        }));
                    }


                });
            }

            if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
            {
                var movesUsed = Match3.M3Core.Instance.CreateGameResults(false).turnsUsed;
                Header.UpdateKey($"Moves: {movesUsed}");
            }

            return this;
        }

        public void SetStoriesWidget(bool state, int count)
        {
            if (StoriesGo == null)
                return;
            
            StoriesGo.SetActive(state);

            if (state && StoriesText != null)
            {
                StoriesText.text = "+" + count.ToString();
            }
        }
        
        public override void Close()
        {
            if (_busy)
                return;
            base.Close();
        }
        #endregion

    }
}
