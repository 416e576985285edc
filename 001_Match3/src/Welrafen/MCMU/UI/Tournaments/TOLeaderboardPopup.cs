/*
 * Leaderboard window. Initialize sets the countdown, titles and tooltip. BuildLeaderboard then
 * creates one row per entry, puts an empty "snapCurrent" placeholder at the player's index, fills
 * the separate own renderer and scrolls to that placeholder. While _snapToScroller is set,
 * LateUpdate keeps the own renderer over the placeholder, clamped inside the viewport. If a
 * "snapWin" row exists, AnimateWinLeaderPos moves the scroll, the own row, its score and its place
 * toward that slot using manual tweens, which Update advances only while _startAnimation is set.
 * Otherwise AnimateScore counts the score up.
 */
namespace Welrafen.MCMU.UI.Tournaments
{
    using LoadableContent.TournamentsGD;
    using System.Collections;
    using System.Collections.Generic;
    using Weldavo.Core;
    using Weldavo.Core.ComponentProxy.Common.Text;
    using DG.Tweening;
    using Events.UIEvents.Town;
    using global::UI;
    using global::UI.Common.Timer;
    using global::UI.Profile.Avatar;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utils;
    using global::Utils.LocaleData;

    public class TOLeaderboardPopup : WindowUIBase
    {
        [SerializeField]
        private LocalizedTextModule _titleLocalizer;
        [SerializeField]
        private ScrollRect _scroller;
        [SerializeField]
        private RectTransform _spinner;
        /// <summary>
        /// Duration in seconds of the score, scroll and row tweens.
        /// </summary>
        public float AnimationTweenDuration = 1f;
        [SerializeField]
        private GameObject _leaderBoardItemPrefab;
        [SerializeField]
        private GameObject _snapTargetPrefab;
        [SerializeField]
        private TOOwnLeaderboardRenderer _ownRenderer;
        [SerializeField]
        private TimerComponentProxy _timer;
        [SerializeField]
        private GameObject _decorInitial;
        [SerializeField]
        private GameObject[] _decorations;
        [SerializeField]
        private GameObject[] _leagueIcons;
        [SerializeField]
        private LocalizedTextModule _lbl_description;
        
        private List<TOLeaderBoardRenderer> _renderers;
        private RectTransform _scrollerRect;
        /// <summary>
        /// The placeholder created in BuildLeaderboard at the player's index; the own renderer
        /// follows its position.
        /// </summary>
        private RectTransform _snapCurrentRect;
        private Image _scrollerBack;
        /// <summary>
        /// Gates SnapToItem. It is false during the win animation so the tween, not the
        /// placeholder, positions the own renderer.
        /// </summary>
        private bool _snapToScroller;
        private VerticalLayoutGroup _vlayout;
        /// <summary>
        /// Every tween created here, so KillTweens can stop them when the window is destroyed or
        /// the info button is clicked.
        /// </summary>
        private List<Tween> _tweens;
        /// <summary>
        /// While true, Update steps DOTween's manual-update tweens, which all the win-animation
        /// tweens use.
        /// </summary>
        private bool _startAnimation;
        private TOModel _toModel;
        private bool _showRewardInClose;
        [SerializeField]
        private TOLeaderBoardTooltip _tooltip;

        /// <summary>
        /// Three cases. Place 5 to 4 moves the "snapWin" row into the placeholder's slot. Place 10
        /// to 1 collapses the placeholder, moves it to the win index and grows it back with
        /// progress. Place 10 to 3 moves the placeholder on completion.
        /// </summary>
        private IEnumerator AnimateWinLeaderPos( int winScore ,int winPlace )
        {
            yield return new WaitForSeconds( 1  );
            
            _snapToScroller = false;
            // HasWinPlace checked that "snapWin" exists before this coroutine was started.
            var snapWinRect = _scroller.content.Find( "snapWin" ).GetComponent<RectTransform>();
          
            var winIndex = snapWinRect.GetSiblingIndex();

            var targetRect = snapWinRect ;

            // Content scroll target computed from "snapWin"'s index before any reordering.
            var posY = GetItemYPos( snapWinRect );
            var startPlace = _ownRenderer.GetCurrentPlace();
            var animNextPlace = (startPlace - winPlace) == 1 ;
            var topAnimation = !animNextPlace  && winPlace == 1;

            var startSIze = _snapCurrentRect.sizeDelta;
            
            var targetPosition = GetSnapItemPosition(targetRect);
            
                // The canvases are forced before and after the reorder, so the collapsed
                // placeholder's new sibling index is laid out at once.
                if ( topAnimation )
                {
                    var targerSize = startSIze;
                    targerSize.y = 0;
                    _snapCurrentRect.sizeDelta = targerSize;
                    Canvas.ForceUpdateCanvases();
                    _snapCurrentRect.SetSiblingIndex(winIndex);
                    Canvas.ForceUpdateCanvases();
                    targetRect = _snapCurrentRect;
                }
                
                // With more than four children, the content briefly jumps to posY with the
                // ScrollRect disabled, so the own row's target is measured where the slot will be
                // after scrolling; the position is then restored.
                if ( _scroller.content.childCount > 4)
                {
                    _scroller.enabled = false;
                    var pos = _scroller.content.anchoredPosition;
                    _scroller.content.anchoredPosition = new Vector2(pos.x,posY);
                    targetPosition = GetSnapItemPosition( targetRect );
                    _scroller.content.anchoredPosition = pos;
                    _scroller.enabled = true;
                }
                
            var placeDifferance = startPlace - winPlace;
            float scoreStart = _ownRenderer.GetStartScore();
                
            // The scroll tween; its elapsed percentage drives the score, place and placeholder
            // height in the own row's OnUpdate.
            var sc = _scroller.content.DOAnchorPosY(posY, AnimationTweenDuration)
                               .SetEase(Ease.OutQuad)
                               .SetUpdate(UpdateType.Manual)
                               .SetSpeedBased(false)
                               .SetAutoKill();
                
            _tweens.Add(sc);
                    
        
            if ( animNextPlace )
            {
                // Layout and scrolling are off so the win row can be moved by anchored position,
                // and both come back on completion.
                _scroller.enabled = false;
                _vlayout.enabled = false;
                
                
                var targetPos =  _snapCurrentRect.anchoredPosition;
                       _tweens.Add(snapWinRect.DOAnchorPosY(targetPos.y, AnimationTweenDuration)
                            .SetAutoKill()
                           .OnComplete(() =>
                            {
                                _vlayout.enabled = true;
                                _scroller.enabled = true;
                            })
                            .SetUpdate(UpdateType.Manual));
            }
            
            
            
            _tweens.Add(_ownRenderer.RectTransform.DOAnchorPosY(targetPosition.y, AnimationTweenDuration)
                                                  .SetEase(Ease.Linear)
                                                  .SetAutoKill()
                                                  .SetUpdate(UpdateType.Manual)
                                                  .SetSpeedBased(false)
                                                  .OnStart ( () =>
                                                   {
                                                      GameSession.SoundController.PlaySound(AudioClipName.dialogues_next, 1, 1 );
                                                    }) 
                                  .OnUpdate(() =>
                                   {
                                        // Both tweens share the same duration, so their progress
                                        // matches. For example, start 100, win 300 and progress
                                        // 0.5 give a score of 200.
                                        var progress = sc.ElapsedDirectionalPercentage();

                                        if (topAnimation)
                                        {
                                            _snapCurrentRect.sizeDelta = startSIze * progress; 
                                        }
                                        
                                       var currentScore = (scoreStart + (winScore - scoreStart)  * progress); 
                                       _ownRenderer.SetScore(currentScore);

                                        // The cast truncates. For example, start 10, win 3 and
                                        // progress 0.5 give 10 - 3.5 = 6.5, which shows place 6.
                                        var currentPlace = (int) (startPlace - placeDifferance * progress );
                                        
                                       _ownRenderer.SetPosition(currentPlace);
                                        
                                       SetRewardIcon(currentPlace,_ownRenderer); 

                                   }).OnComplete( () =>
                                  {
                                      // Stops manual stepping, moves the placeholder unless the
                                      // top case already did, restores its size, resumes snapping
                                      // and sets the exact final score, place and icon.
                                      _startAnimation = false;
                                      
                                      if(!topAnimation)
                                      {
                                         Canvas.ForceUpdateCanvases();
                                         _snapCurrentRect.SetSiblingIndex(winIndex);
                                         Canvas.ForceUpdateCanvases();
                                      }
                                          
                                      
                                      _snapCurrentRect.sizeDelta = startSIze;
                                      
                                      _snapToScroller = true;
                                      EnableScroll(true);
                                      _ownRenderer.SetScore(winScore);
                                      _ownRenderer.SetPosition(winPlace);
                                      SetRewardIcon(winPlace, _ownRenderer);


                                  })
                              );
            
            
            // Set after the tweens are created, so Update begins stepping them from the next
            // frame.
            _startAnimation = true;

        }

        

        protected override void OnDoDestroy()
        {
            base.OnDoDestroy();
            // Tweens are killed and snapping is turned off so nothing moves the own renderer after
            // destruction.
            KillTweens();
            StopCoroutine( nameof( AnimateWinLeaderPos ) );
            
            _snapToScroller = false;
            
            _ownRenderer.OnFBClickEvent.RemoveAllListeners();
        }
        
        
        private void Awake()
        {
            _tweens = new List< Tween>();
            _snapToScroller = false;
            _scrollerRect = _scroller.GetComponent<RectTransform>();
            if ( _decorInitial != null )
            {
                _decorInitial.gameObject.SetActive(true);
            }
            
            // Templates and the own row start inactive, and BuildLeaderboard activates each clone
            // and the own row explicitly.
            _leaderBoardItemPrefab.SetActive(false);
            _snapTargetPrefab.gameObject.SetActive(false);
            _ownRenderer.gameObject.SetActive(false);
            
            _vlayout = _scroller.content.GetComponent<VerticalLayoutGroup>();

            // Uses _decorations' length to index _leagueIcons, so _leagueIcons needs at least as
            // many entries.
            for (var i = 0; i < _decorations.Length; i++)
            {
                _decorations[i].gameObject.SetActive(false);
                _leagueIcons[i].gameObject.SetActive(false);
            }
            
            // The scroller's background stops catching raycasts until a score animation finishes.
            EnableScroll(false);
        }


      


        /// <summary>
        /// After a 1 s delay, counts from the own row's stored score to winscore. Unlike the win
        /// tweens, it sets no manual update, and it re-enables background raycasts at the end.
        /// </summary>
        private void AnimateScore(int winscore)
        {
            
            float start = _ownRenderer.GetStartScore();
            _tweens.Add (DOTween.To( ()=> start 
                    ,x => start = x,winscore, AnimationTweenDuration)
                                                                .SetDelay(1f)
                                                                .OnUpdate(
                                                                     () =>
                                                                     {
                                                                         _ownRenderer.SetScore(start);
                                                                     })
                                                                .OnComplete( () =>
                                                                               {
                                                                                   EnableScroll(true);
                                                                               })
                        );
        }

        /// <summary>
        /// Must run before BuildLeaderboard, because rows read _toModel's tournament type. The
        /// spinner stays up until BuildLeaderboard hides it.
        /// </summary>
        public void Initialize( TOModel model ,int league )
            {
                _toModel = model;
                _spinner.gameObject.SetActive(true);
            
                _timer.Formatter      = time => TimeFormat.SecondsToDurationTimer72Hour ( time ).Localize();
            
                // Counts down the seconds left until results start, measured from the current
                // time.
                _timer.Countdown( _toModel.StartResultsAtSeconds() - TimeMachine.NowUnixSeconds() );

                InitializeState();
                TweenIn();
                
                // Bonuses tournaments use the normal title and description keys, and every other
                // type uses the color keys.
                if ( _toModel.TournamentType == TournamentTypes.Bonuses )
                {
                    _titleLocalizer.UpdateKey ( "popup.tournamets.leaderboard.title.normal" );
                    _lbl_description.UpdateKey ( "popup.tournamets.leaderboard.description1" );
                }
                else
                {
                    _titleLocalizer.UpdateKey ( "popup.tournamets.leaderboard.title.color" );
                    _lbl_description.UpdateKey ( "popup.tournamets.leaderboard.description_color" );
                }
                
                _tooltip.Initialize( GameSession );
            }
        
            private void InitializeState()
            {
                var finished =  _toModel.Data.IsFinished();
                // The countdown is hidden once the tournament data reports it has finished.
                _timer.gameObject.SetActive(!finished);
            }

       
        private void KillTweens()
        {
            // Clearing this stops Update from stepping manual tweens, in addition to killing the
            // tracked tweens.
            _startAnimation = false;
            
            if ( _tweens != null )
            {
                _tweens.ForEach(t => t.Kill() );
            }
        }


        /// <summary>
        /// Toggles only the raycast target of the scroller's Image, found lazily and cached; the
        /// ScrollRect itself is untouched.
        /// </summary>
        private void EnableScroll(bool value)
        {
            _scrollerBack      =  _scrollerBack ? _scrollerBack : _scroller.GetComponent<Image>();
            if ( _scrollerBack != null )
            {
                _scrollerBack.raycastTarget = value;
            }
            
        }

        public void OnInfoButtonClick()
        {
            KillTweens();
            
            Debug.Log("TO info popup show start!");
            
            // The window closes first. In the results flow the info popup is not opened, and
            // OnClosed raises the win animation event instead.
            Close();
            if ( IsResultsFlowState() )
            {
                return;
            }
            _toModel.ShowInfoFromLeaderboard();
        }
        
        public void BuildLeaderboard(LeaderBoardData data,int winScore,int winPlace = -1)
        {
            _spinner.gameObject.SetActive(false);
            var datas = data.Leaderboard;

            // With a single entry there is nothing to overtake, so the win animation is skipped.
            winPlace = datas.Length == 1 ? -1 : winPlace;
                
            
            for ( var i = 0; i < datas.Length; i++ )
            {
                // The player's index gets the placeholder instead of a row, and the separate own
                // renderer shows that entry.
                if (data.Index == i)
                {
                    _snapCurrentRect = InstantiateProxy.Inst<GameObject>(_snapTargetPrefab,_scroller.content).GetComponent<RectTransform>();
                    _snapCurrentRect.name = "snapCurrent";
                    _snapCurrentRect.gameObject.SetActive(true);

                    var item = datas[i];
                    _ownRenderer.Initialize ( item ,_toModel);
                    SetRewardIcon(item.Place,_ownRenderer);
                    _ownRenderer.OnChestClick = OnChestClick;
                }
                else
                {
                    var item = InstantiateProxy.Inst<GameObject>( _leaderBoardItemPrefab,_scroller.content ).GetComponent<TOLeaderBoardRenderer>();
                    item.Initialize(datas[i],_toModel);
                    item.gameObject.SetActive(true);

                    // winPlace 3 names the row at index 2. If that index is the player's own, no
                    // "snapWin" exists and the score-only animation runs.
                    if ( winPlace - 1 == i )
                    {
                        item.gameObject.name = "snapWin";
                    }
                    SetRewardIcon(datas[i].Place,item);
                    item.OnChestClick = OnChestClick;
                }

                
            }

            // The content is scrolled to the placeholder before the own row is shown and snapping
            // starts.
            SetScrollToItem(_snapCurrentRect);
            
            if ( HasWinPlace(winPlace) )
            {
                StartCoroutine( AnimateWinLeaderPos( winScore , winPlace ) );
            }
            else
            {
                SetRewardIcon(_ownRenderer.GetCurrentPlace(), _ownRenderer);
                AnimateScore ( winScore );
            }

            _ownRenderer.gameObject.SetActive(true);
            _snapToScroller = true;
        }
        
        /// <summary>
        /// With a model, the reward for the place sets the icon, and a missing reward leaves the
        /// icon unchanged. Without a model, the place is mapped by GetType.
        /// </summary>
        private void SetRewardIcon ( int place , TOLeaderBoardRenderer item )
        {
            if ( _toModel != null )
            {
                var targetReward    = _toModel.GetRewardByPlace(place);
                if ( targetReward != null )
                {
                    item.ShowRewardIcon( targetReward.Id );
                    return;
                }
            }
            else
            {
                item.ShowRewardIcon(GetType(place));
            }
        }
        
        /// <summary>
        /// Places 1 to 3 map to Gold, Silver and Bronze, and every other place maps to Standard.
        /// </summary>
        private TournamentRewardTypes GetType(int place)
        {
            switch (place)
            {
                case 1:
                    return TournamentRewardTypes.Gold;
                case 2:
                    return TournamentRewardTypes.Silver;
                case 3:
                    return TournamentRewardTypes.Bronze;
            }

            return TournamentRewardTypes.Standard;
        }

        private bool HasWinPlace(int winPlace)
        {
            // The win animation needs a positive place and a row named "snapWin" under the
            // content.
            return winPlace > 0 && _scroller.content.Find("snapWin") != null;
        }
        
        /// <summary>
        /// Converts the placeholder's world position into the viewport's local space, then clamps y
        /// so the own row stays inside the viewport.
        /// </summary>
        private Vector2 GetSnapItemPosition(RectTransform snapRect)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(snapRect.position);
            Vector2 localPos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_scrollerRect, pos, Camera.main, out localPos))
            {
         
                if (localPos.y >= 0)
                {
                    localPos.y = 0;
                }
               
                var myHeigt = _ownRenderer.RectTransform.rect.height;

                // For example, with yMin -800 and an own-row height of 100, y is raised to at
                // least -700.
                if (localPos.y <= _scrollerRect.rect.yMin + myHeigt)
                {
                    localPos.y = _scrollerRect.rect.yMin + myHeigt;
                }
            }

            return localPos;
        }

        private void SnapToItem()
        {
            if (!_snapToScroller) return;

            _ownRenderer.RectTransform.anchoredPosition = GetSnapItemPosition(_snapCurrentRect);
        }
        
        private void Update () 
        {
            if ( _spinner.gameObject.activeSelf )
            {
                // The spinner rotates 200 degrees per second clockwise while it is visible.
                _spinner.Rotate ( 0,0, -200 * Time.deltaTime ,Space.Self );
            }

            if ( _startAnimation )
            {
                DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            }
        }

        private void LateUpdate()
        {
            // Runs each frame while the own row is visible; SnapToItem itself returns while
            // _snapToScroller is false.
            if ( _ownRenderer.gameObject.activeSelf ) SnapToItem();
        }

        /// <summary>
        /// Assumes rows of equal height. For height 100 and 20 children, the content is 2000. Index
        /// 10 gives 1000 - 200 = 800. Index 19 gives 1900, past 1800, so with a 600 viewport it
        /// returns 1400. Index 1 gives 0.
        /// </summary>
        private float GetItemYPos(RectTransform item)
        {
            var itemHeitgh = item.rect.height;
            var contentHeigh = _scroller.content.childCount * itemHeitgh;
            var itemPos = item.GetSiblingIndex() / ( float ) _scroller.content.childCount * contentHeigh;
            var halfUp = itemHeitgh * 2;
            var halfDown =contentHeigh - itemHeitgh * 2;
     
            if ( itemPos > halfUp && itemPos <halfDown )
                {
                    return itemPos - (itemHeitgh * 2);
                }
            
            if (  itemPos > halfUp  )
            {
                if ( contentHeigh >= _scrollerRect.rect.height)
                {
                    return contentHeigh - _scrollerRect.rect.height;
                }
            }

          
            
            
            return 0;
        }
        
        private void SetScrollToItem(RectTransform item)
        {
            var pos = _scroller.content.anchoredPosition;
    
            pos.y = GetItemYPos(item);
            // Canvases are forced before and after, so layout is current when the position is set
            // and when it is read next.
            Canvas.ForceUpdateCanvases();
            _scroller.content.anchoredPosition = pos;
            Canvas.ForceUpdateCanvases();
        }
        
        
        
        protected override void OnClosed()
        {
            base.OnClosed();
            Destroy();
            
            // In the results flow, closing raises TOLeaderWinAnimationEvent.
            if ( IsResultsFlowState() )
            {
                Events.UIEvents.UIEventManager.OnEvent ( new TOLeaderWinAnimationEvent() );
            }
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
        
        /// <summary>
        /// Cancel and dark-veil clicks resume the paused event chain; closing through the info
        /// button does not.
        /// </summary>
        private void ResumeAfterReward()
        {
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.TournamentInitialRewardResumer());
        }


        private bool IsResultsFlowState()
        {
            return _toModel.IsResultsFlowState();
            
        }
        
        protected void TryCloseIfResultsFlow()
        {
            if ( _toModel.IsResultsFlowState() )
            {
                Close();
            }
        }

        #region Tooltip
        /// <summary>
        /// Opens the tooltip with the rewards for the clicked row's place.
        /// </summary>
        private void OnChestClick ( TOLeaderBoardRenderer renderer )
        {
            _tooltip.ShowAt( renderer , _toModel.GetRewardByPlace( renderer._data.Place ).GetRewards() );
        }
        
        public override void OnClickedOnChildElement ( GameObject element )
        {
            base.OnClickedOnChildElement ( element );
            // Every child click is passed to the tooltip for its outside-click check.
            _tooltip.HandleClick( element );
        }

        [UICallback]
        public void OnScrollValueChanged( Vector2 val)
        {
            // Any scroll movement hides an open tooltip.
            _tooltip.HideIfNeed();
        }
        #endregion
    }
}
