/*
 * Shows the tournament leaderboard: one score panel per entry, plus an overlay player panel that
 * follows the player's row. It animates the player's row moving to the new place while the place
 * and score counters count. Initialize sets up the timer, texts and loader, then calls
 * BuildLeaderboard, whose work runs when the list view reports ready. Scrolling pins the overlay
 * to the viewport edge when its row leaves view. All tweens are stored so they can be killed on
 * destroy.
 */
using System.Collections.Generic;
using System.Linq;
using AddressableAssets;
using UI.Core.Popup;
using Weldavo.Core.ComponentProxy.Common.Text;
using JetBrains.Annotations;
using SelfOrderableEventChain.Resumers;
using Weldavo.Core.Common;
using UnityEngine.UI.Extensions;
using UnityEngine.AddressableAssets.Components;
using UI.Common.Avatars;
using UI.Common.ProgressBar;
using UI.Common.Timer;
using UI.Core.Components;
using UI.Core.State;
using UI.Common.Tooltip;
using UnityEngine;
using UI;
using Utils;
using Events.UIEvents;
using Events.UIEvents.Town;
using TMPro;
using System.Threading;
using Weldavo.Core.Helpers;
using Match3;
using UI.Common.RewardModule;
using UI.Widgets;
using UnityEngine.UI.Extensions.TableView;
using DG.Tweening;

namespace LoadableContent.Tournament.UI
{
    public class TournamentLeaderboardPopup : global::UI.Core.Popup.Popup
    {
        private const float TWEEN_DURATION = 1f;

        public TournamentScorePanel PlayerScorePanel;
        public LocalizedTextModule Header;
        public LocalizedTextModule Description;
        public ScrollRect Scroller;        
        public ListView ScoreContainer;
        public RewardTooltip Tooltip;
        public TimerComponentProxy Timer;
        public RectTransform Loader;

        private TournamentModel _model;

        /// <summary>
        /// Hidden list row of the player, which PlayerScorePanel is constrained to; null until a
        /// player entry is found.
        /// </summary>
        private TournamentScorePanel _panel;
        /// <summary>
        /// Multiplies rect sizes before they are compared with world positions; set from GetScale
        /// once the panels are ready.
        /// </summary>
        private float _scale;
        /// <summary>
        /// Parent of the scroll content; its height serves as the viewport height in
        /// GetPanelPositionY.
        /// </summary>
        private RectTransform _viewportRect;

        private readonly List<Tween> _tweens = new List<Tween>();

        public void Initialize(TournamentModel model, LeaderBoardData data)
        {                        
            _model = model;
            _viewportRect = Scroller.content.parent.GetComponent<RectTransform>();
            
            Loader.gameObject.SetActive(true);
            Timer.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            // Counts down to the start of results from the current Unix time; the timer is hidden
            // once the tournament is finished.
            Timer.Countdown(_model.StartResultsAtSeconds() - Utils.TimeMachine.NowUnixSeconds(true));
            Timer.gameObject.SetActive(!_model.IsFinished());

            TweenIn();

            if (_model.IsBonusType == true)
            {
                Header.UpdateKey("popup.tournamets.leaderboard.title.normal");
                Description.UpdateKey("popup.tournamets.leaderboard.description1");
            }
            else
            {
                Header.UpdateKey("popup.tournamets.leaderboard.title.color");
                Description.UpdateKey("popup.tournamets.leaderboard.description_color");
            }

            BuildLeaderboard(data, model.Place, model.Score);
        }



        public void BuildLeaderboard(LeaderBoardData data, int place, int score)
        {                                                
            Loader.gameObject.SetActive(false);
            // Ready runs once the list view has created its instances, which share their indices
            // with data.Leaderboard.
            ScoreContainer.Spawn<LeaderBoardItemData, TournamentScorePanel>(data.Leaderboard.ToList(), null).Ready += objects =>
            {
                _scale = GetScale();

                // Both default to the last row. startPanel becomes the player's row if there is
                // one, and finalPanel the first row whose place is at least the new place.
                int startPanel = data.Leaderboard.Length - 1;
                int finalPanel = data.Leaderboard.Length - 1;

                for (int k = 0; k < data.Leaderboard.Length; k++)
                {
                    LeaderBoardItemData itemData = data.Leaderboard[k];
                    TournamentScorePanel panel = (TournamentScorePanel)ScoreContainer.Instances[k];

                    if (itemData.IsPlayer)
                    {
                        _panel = panel;
                        // The row's own content is hidden; the overlay PlayerScorePanel shows the
                        // player's data on top of it.
                        _panel.HideContent();
                        
                        PlayerScorePanel.Initialize(_model, itemData, OnChestClick);
                        PlayerScorePanel.Attach(_panel.transform);
                        
                        Scroll((RectTransform) _panel.transform);
                        
                        startPanel = k;
                    }
                    else
                    {
                        panel.Initialize(_model, itemData, OnChestClick);
                    }
                }

                for (int i = 0; i < data.Leaderboard.Length; i++)
                {
                    // Example: places 1 to 10, the player at index 6 and new place 4 give
                    // finalPanel 3. A place beyond every row keeps the last index.
                    if (data.Leaderboard[i].Place >= place)
                    {
                        finalPanel = i;
                        break;
                    }
                }

                if (startPanel != finalPanel)
                {
                    AnimateShift(startPanel, finalPanel);
                }

                AnimateScore(place, score);
            };
        }

        private void AnimateShift(int startIndex, int finalIndex)
        {
            // delta is +1 when moving down the list and -1 when moving up.
            int delta = (int) Mathf.Sign(finalIndex - startIndex);
            TournamentScorePanel start = (TournamentScorePanel)ScoreContainer.Instances[startIndex];
            TournamentScorePanel final = (TournamentScorePanel)ScoreContainer.Instances[finalIndex];

            List<TournamentScorePanel> panels = new List<TournamentScorePanel>();
            // Collects the rows after start up to and including final; for start 6 and final 3
            // these are rows 5, 4 and 3.
            for (int j = startIndex + delta; delta > 0 ? j <= finalIndex : j >= finalIndex; j += delta)
            {
                panels.Add((TournamentScorePanel)ScoreContainer.Instances[j]);
            }

            // Dragging stays off until the player's row reaches its target, so scrolling cannot
            // fight the tweens.
            Scroller.IsDragEnabled = false;
            
            RectTransform wrapperRect = (RectTransform)start.transform;
            RectTransform finalRect = (RectTransform)final.transform;

            // After a 1 s delay the content scrolls to the target row while the player's row moves
            // onto the final row's Y. The sound plays as that move starts, and drag comes back
            // when it completes.
            _tweens.Add(Scroller.content.DOAnchorPosY(GetPanelPositionY(finalRect), 1f).SetDelay(1f).SetEase(Ease.OutQuad).SetAutoKill(true));
            _tweens.Add(wrapperRect.DOAnchorPosY(finalRect.anchoredPosition.y, 1f).SetDelay(1f).SetEase(Ease.OutQuad).SetAutoKill(true).OnStart(() =>
            {
                GameSession.SoundController.PlaySound(AudioClipName.dialogues_next, 1, 1);
            }).OnComplete(() =>
            {
                Scroller.IsDragEnabled = true;
            }));

            for (int j = 0; j < panels.Count; j++)
            {
                RectTransform panelRect = (RectTransform) panels[j].transform;
                // Each passed row moves into the slot of the row before it: row 5 to the start
                // row's Y, row 4 to row 5's, and row 3 to row 4's.
                RectTransform target = (RectTransform)(j == 0 ? start.transform : panels[j - 1].transform);
                _tweens.Add(panelRect.DOAnchorPosY(target.anchoredPosition.y, 1f).SetDelay(1f).SetEase(Ease.Linear).SetAutoKill(true));
            }
        }

        private void AnimateScore(int place, int score)
        {
            // The counters go from the player's entry values to the new ones. Each step calls
            // SetPlace or SetScore, and SetPlace also refreshes the place and chest icons.
            _tweens.Add(DOTween.To(() => PlayerScorePanel.Place, PlayerScorePanel.SetPlace, place, 1f).SetDelay(1f));
            _tweens.Add(DOTween.To(() => PlayerScorePanel.Score, PlayerScorePanel.SetScore, score, 1f).SetDelay(1f));
        }

        private void Scroll(RectTransform item)
        {
            Vector2 position = Scroller.content.anchoredPosition;
            position.y = GetPanelPositionY(item);
            
            // Canvases are updated around the assignment so the new content position applies
            // within this frame.
            Canvas.ForceUpdateCanvases();
            Scroller.content.anchoredPosition = position;
            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// Returns the content Y that brings the item into view, taking sibling index × the item's
        /// height as its offset, so every row is assumed to have that height.
        /// </summary>
        private float GetPanelPositionY(RectTransform item)
        {
            int count = Scroller.content.childCount;
            float height = item.rect.height;
            float max = count * height;
            float position = (float) item.GetSiblingIndex() / count * max;

            float min = height * 2f;
            float end = max - height * 2f;

            // Example: 20 rows of 100 give max 2000. Index 10 sits at 1000, which lies inside
            // (200, 1800), so the result is 800, leaving two rows above it.
            if (position > min && position < end)
            {
                return position - height * 2f;
            }

            // Near the end, e.g. index 19 at 1900, content taller than the viewport scrolls to the
            // bottom: 2000 − 600 = 1400. Top rows and short content give 0.
            if (position > min)
            {
                if (max >= _viewportRect.rect.height)
                {
                    return max - _viewportRect.rect.height;
                }
            }

            return 0f;
        }

        private void Update()
        {
            if (Loader.gameObject.activeSelf == false)
            {
                return;
            }
            
            // Spins the loader clockwise at 200 degrees per second.
            Loader.Rotate(0f, 0f, -200f * Time.deltaTime, Space.Self);
        }

        private void OnChestClick(TournamentScorePanel panel)
        {
            // The tooltip lists the reward items for the clicked row's place. Once ready, it is
            // placed 60 scaled units above that row.
            Tooltip.Initialize(_model.GetRewardConfig(panel.Place).Items, null, () =>
            {
                Tooltip.transform.SetY(panel.transform.position.y + 60f * _scale);
                Tooltip.Show();
            });
        }

        public override void OnClickedOnChildElement(GameObject element)
        {
            Tooltip.Hide(true);
        }

        public void OnScrollValueChanged(Vector2 value)
        {
            Tooltip.Hide(false);
            
            if (_panel == null)
            {
                return;
            }

            RectTransform scroll = (RectTransform)Scroller.transform;
            RectTransform panel = (RectTransform)_panel.transform;

            Vector3 scrollPosition = scroll.position;
            Vector3 panelPosition = panel.position;

            float scrollHeight = scroll.rect.height;
            float panelHeight = panel.rect.height;

            // If the row's bottom is below the viewport bottom, the constraint is released and the
            // panel is centered half a panel above the viewport bottom.
            if (panelPosition.y - (panelHeight / 2) * _scale < scrollPosition.y - (scrollHeight / 2) * _scale)
            {
                PlayerScorePanel.Constraint.constraintActive = false;
                PlayerScorePanel.transform.SetY(scrollPosition.y - (scrollHeight - panelHeight) / 2 * _scale);
                return;
            }

            // If the row's top is above the viewport top, the panel is pinned the same way against
            // the top edge.
            if (panelPosition.y + (panelHeight / 2) * _scale > scrollPosition.y + (scrollHeight / 2) * _scale)
            {
                PlayerScorePanel.Constraint.constraintActive = false;
                PlayerScorePanel.transform.SetY(scrollPosition.y + (scrollHeight - panelHeight) / 2 * _scale);
                return;
            }
            
            PlayerScorePanel.Constraint.constraintActive = true;
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            
            ResumeAfterReward();
        }
        
        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            
            ResumeAfterReward();
        }

        private void ResumeAfterReward()
        {
            // Closing by cancel or by the dark veil resumes the chain with the tournament
            // initial-reward resumer.
            GameSession.EventChainManager.ResumeChain(new TournamentInitialRewardResumer());
        }

        public void OnInfoButtonClick()
        {
            Close();

            if (_model.IsResultsFlowState() == false)
            {
                _model.ShowInfoFromLeaderboard();
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // In the results flow, closing raises the leader win animation event.
            if (_model.IsResultsFlowState())
            {                
                UIEventManager.OnEvent(new TOLeaderWinAnimationEvent());
            }
        }
        
        protected override void OnDoDestroy()
        {
            // Kills every stored tween so none keeps running after the popup is destroyed.
            _tweens?.ForEach(t =>
            {
                t.Kill();
            });
        }
    }
}
