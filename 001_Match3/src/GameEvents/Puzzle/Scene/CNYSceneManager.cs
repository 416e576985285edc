/*
 * Runs the puzzle event scene. It loads the current puzzle prefab under PuzzleRoot, restores its
 * opened parts and the completed pictures on the lantern, and turns raycast mouse clicks into part
 * purchases or into opening the points window. Each purchase builds a HandlerQueue of
 * ActionHandler steps and runs it: hide the HUD, move the camera, shake the bag, fly a coin and
 * open the part, followed on completion by the lantern picture, a view rebuild, progress and
 * rewards. While the tutorial is unfinished, a second queue moves forward on the same Resumers
 * values passed to OnQueueTrigger. _puzzlesAnimationsCount and the EventSystemController blocker
 * counter are shared by all these steps to hold back input while animations play.
 */
using System;
using System.Collections.Generic;
using Weldavo.Animation;
using Weldavo.Core;
using Weldavo.Core.Helpers;
using Weldavo.Sequencer.Abstract.TransformLerp;
using DG.Tweening;
using GameEvents.Puzzle.UI;
using Helpers.Queue;
using LoadableContent.Puzzle.Logic;
using Particles;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using Utils;

namespace GameEvents.Puzzle.Scene
{
    public class CNYSceneManager : MonoBehaviour
    {
        /// <summary>
        /// Lantern pictures, one per puzzle, matched to completed puzzle ids through each proxy's
        /// Id. SetAnimatedItemsIds numbers them 1..Count in list order.
        /// </summary>
        public List<AnimatedPuzzleItemProxy> AnimatedPuzzleItems = new List<AnimatedPuzzleItemProxy>();
        /// <summary>
        /// The placeholder takes the puzzle id in GetPath, so id 3 gives ".../puzzle_3", which
        /// InstantiatePuzzle loads through ResourcesProxy.
        /// </summary>
        public const string PuzzlePrefabPath = "event_puzzles_chinese_new_year/Puzzles/puzzle_{0}";
        public CNYCameraAnimator CameraAnimator;
        public Camera MainCamera;
        public BagWidgetUI BagWidget;
        public Transform PuzzleRoot;
        /// <summary>
        /// The puzzle now on screen. UpdatePuzzle replaces it and Clear destroys it.
        /// </summary>
        [ShowInInspector] private CNYPuzzle _puzzleInstance;
        public GameObject CoinPrefab;
        public GameObject FlyCoinPrefab;
        public TransformLerpBehaviour IconFlyBehaviour;
        public Transform CoinPosition;
        public GameObject CoinArrivalEffect;
        public Animator PuzzleAnimator;
        /// <summary>
        /// Compared in OnPartClick with the number of completed puzzles, not with parts of one
        /// puzzle. When they are equal, the event content is finished.
        /// </summary>
        public readonly int PartsCount = 10;
        /// <summary>
        /// Ids handed to GetOrInitCurrent when it picks or creates the current puzzle entry.
        /// </summary>
        private readonly List<int> PuzzlePartsIds = new List<int>
        {
            1, 2, 3, 4, 5, 6, 7, 8, 9, 10
        };

        private CNYHUDUI _ui;
        
        private GameSession _gameSession;
        private PuzzleModel _model;
        /// <summary>
        /// State of the puzzle being solved. Its Id selects the prefab and the lantern picture, and
        /// its Opened list holds the bought part ids.
        /// </summary>
        private PuzzleStateData.PuzzleElementData _current;
        /// <summary>
        /// Tokens passed to OnQueueTrigger. Queue steps are tied to them through SetResumer and
        /// SetCompleter, so UI clicks and finished animations move the tutorial and purchase
        /// sequences forward.
        /// </summary>
        private enum Resumers
        {
            PuzzleClick,
            MoveToPuzzleComplete,
            MoveToLanternComplete,
            ResumeClick,
            MoveToPuzzleClick,
            MoveToLanternClick,
            ShowPuzzleItemComplete,
            ShowLanternItemComplete,
            TutorialHideComplete
        }
        /// <summary>
        /// Tinted together by AnimateDark to dim the scene behind tutorial pages.
        /// </summary>
        public List<SpriteRenderer> DarkSpriteRenderers;
        
        /// <summary>
        /// True from Initialize while the tutorial is unfinished, until step T4 ends. While it is
        /// set, a completed puzzle's lantern animation is tied to TutorialHideComplete.
        /// </summary>
        private bool _isTutorial;
        /// <summary>
        /// Set during the tutorial so a click on the bag cannot open the points window. T7 clears
        /// it.
        /// </summary>
        private bool _blockBagClick;
        /// <summary>
        /// True during the tutorial. The flash, coinFly and open steps then add an EventSystem
        /// blocker, and hideUi blocks input while the HUD tweens out.
        /// </summary>
        private bool _singleAnimation;

        /// <summary>
        /// Built only when the tutorial is unfinished. It stays null otherwise.
        /// </summary>
        private HandlerQueue _tutorialQueue;
        /// <summary>
        /// Replaced by a new queue on every accepted part purchase. It is null until the first one.
        /// </summary>
        private HandlerQueue _standardQueue;
        private const string FlyCoinSound = "chinese_new_year/coin_fly";
        private const string MosaicElementOpen = "chinese_new_year/mosaic_element_open";
        private const string PictureOnLanternSound = "chinese_new_year/picture_on_lantern";
        public ParticleSystem FinalParticles;
        public SoundEmitters finalSounds;
        /// <summary>
        /// Purchase animations in flight. It rises at purchase and during camera and fly steps, and
        /// falls as they end. While it is above zero, bag clicks and the not-enough-currency window
        /// are ignored.
        /// </summary>
        private int _puzzlesAnimationsCount;

        public CNYPuzzle GetPuzzleInstance()
        {
            return _puzzleInstance;
        }

        public void Initialize(GameSession gameSession, PuzzleModel model)
        {
            _model = model;
            _gameSession = gameSession;
            // Runs first so _current and _puzzleInstance exist before the HUD and tutorial refer
            // to them.
            UpdateView(model.PuzzleData);
            CameraAnimator.SetPuzzlePosition();
            // The HUD must exist before InitTutorial, which hides it and highlights its BarRoot
            // and BackwardButton.
            _ui = UiManager.GetOrCreateUi<CNYHUDUI>(_gameSession);
            _ui.Initialize(OnForwardClick, OnBackwardClick, model);
            _ui.SetBarState(false);
            _ui.SetButtonState(CNYCameraAnimator.State.Puzzle);
            _ui.Show();
            _ui.PanelsAnimator.TweenIn();
            _isTutorial = !model.PuzzleData.TutorialCompleted;
            if (_isTutorial)
            {
                InitTutorial();
            }
            // The final effects stay off until the showFinalFx step turns them on after the last
            // puzzle.
            FinalParticles.gameObject.SetActive(false);
            finalSounds.enabled = false;
        }

        public void OnQueueTrigger(object trigger)
        {
            // Forwards to both queues. The null checks cover a scene without a tutorial and the
            // time before the first purchase.
            _standardQueue?.OnTrigger(trigger);
            _tutorialQueue?.OnTrigger(trigger);
        }

        /// <summary>
        /// Saves the tutorial flag to player progress, then leaves single-animation mode so later
        /// purchases stop taking extra input blockers.
        /// </summary>
        private void CompleteTutorial()
        {
            _model.CompleteTutorial();
            _gameSession.PlayerProgress.SavePlayerProgress(false);
            _singleAnimation = false;
        }
        
        private void InitTutorial()
        {
            // Set before any step runs so the first purchase made during the tutorial already uses
            // input blocking.
            _singleAnimation = true;
            _tutorialQueue = new HandlerQueue();
            var tutorialUI = UiManager.GetOrCreateUi<PuzzleCNYSceneTutorialUI>(_gameSession);
            tutorialUI.Initialize();
            tutorialUI.Hide();
            _ui.Hide();
            // Starts with the HUD and tutorial UI hidden and bag clicks disabled. T1 then shows
            // its page at once when the queue begins.
            _blockBagClick = true;
            
            
            // T1 has no resumer and completes on the first PuzzleClick from OnPartClick. Its
            // closing action undims the scene and raises TutorialHideComplete.
            var T1 = new ActionHandler(handler =>
            {
                tutorialUI.Show();
                tutorialUI.SetPage(tutorialUI.Page1);
                AnimateDarkIn(null);
            }, handler =>
            {
                AnimateDarkOut(null);
                tutorialUI.Hide();
                OnQueueTrigger(Resumers.TutorialHideComplete);
            });
            // T2 resumes on MoveToLanternComplete, raised by OnForwardClick and by the
            // moveToLantern purchase step. It completes on ResumeClick from the page callback.
            var T2 = new ActionHandler(handler =>
            {
                tutorialUI.Show();
                tutorialUI.SetPage(tutorialUI.Page2);
                tutorialUI.SetCallback(() =>
                {
                    OnQueueTrigger(Resumers.ResumeClick);
                });
            }, handler =>
            {
                tutorialUI.Hide();
                OnQueueTrigger(Resumers.TutorialHideComplete);
            });
            // T3 resumes when the lantern picture has been shown (ShowLanternItemComplete) and
            // points at the progress bar until the page is dismissed.
            var T3 = new ActionHandler(handler =>
            {
                tutorialUI.Show();
                tutorialUI.SetPage(tutorialUI.Page3);
                tutorialUI.Highlighter.Highlight(_ui.BarRoot, null);
                tutorialUI.SetCallback(() =>
                {
                    OnQueueTrigger(Resumers.ResumeClick);
                });
                
            }, handler =>
            {
                tutorialUI.Highlighter.Release();
                tutorialUI.Hide();
                OnQueueTrigger(Resumers.TutorialHideComplete);
            });
            // T4 resumes on TutorialHideComplete and completes when the player presses the
            // backward button, which raises MoveToPuzzleClick. Its closing action ends
            // _isTutorial.
            var T4 = new ActionHandler(handler =>
            {
                tutorialUI.Show();
                tutorialUI.SetPage(tutorialUI.Page4);
                tutorialUI.Highlighter.Highlight(_ui.BackwardButton, null);
            }, handler =>
            {
                tutorialUI.Highlighter.Release();
                tutorialUI.Hide();
                OnQueueTrigger(Resumers.TutorialHideComplete);
                _isTutorial = false;
            });
            // T5 disables the collider of Parts[1] while page 5 is up, so that part cannot be
            // bought until T6 turns it back on.
            var T5 = new ActionHandler(handler =>
            {
                tutorialUI.Show();
                tutorialUI.SetPage(tutorialUI.Page5);
                _ui.Hide();
                _puzzleInstance.Parts[1].SetColliderState(false);
            }, handler =>
            {
                tutorialUI.Hide();
            });
            // T6 resumes once a part has finished opening (ShowPuzzleItemComplete) and re-enables
            // the collider of Parts[1].
            var T6 = new ActionHandler(handler =>
            {
                tutorialUI.Show();
                tutorialUI.SetPage(tutorialUI.Page6);
                _ui.Hide();
                _puzzleInstance.Parts[1].SetColliderState(true);
                tutorialUI.SetCallback(() =>
                {
                    OnQueueTrigger(Resumers.ResumeClick);
                });
            }, handler =>
            {
                tutorialUI.Hide();
            });
            // T7 has no completer, so it completes itself. It opens the points window, allows bag
            // clicks again and saves the finished tutorial.
            var T7 = new ActionHandler(handler =>
            {
                ShowPointsWindow();
                _ui.Hide();
                handler.Complete();
                _blockBagClick = false;
                CompleteTutorial();
            });

            _tutorialQueue.Enqueue(T1.SetCompleter(Resumers.PuzzleClick));
            _tutorialQueue.Enqueue(T2.SetResumer(Resumers.MoveToLanternComplete).SetCompleter(Resumers.ResumeClick));
            _tutorialQueue.Enqueue(T3.SetResumer(Resumers.ShowLanternItemComplete).SetCompleter(Resumers.ResumeClick));
            _tutorialQueue.Enqueue(T4.SetResumer(Resumers.TutorialHideComplete).SetCompleter(Resumers.MoveToPuzzleClick));
            _tutorialQueue.Enqueue(T5.SetResumer(Resumers.MoveToPuzzleComplete).SetCompleter(Resumers.PuzzleClick));
            _tutorialQueue.Enqueue(T6.SetResumer(Resumers.ShowPuzzleItemComplete).SetCompleter(Resumers.PuzzleClick));
            _tutorialQueue.Enqueue(T7.SetResumer(Resumers.ShowLanternItemComplete));
            
            
            // Starts the chain. Every later step waits for the Resumers tokens raised elsewhere in
            // this class.
            _tutorialQueue.Begin();
        }

        /// <summary>
        /// Tweens the HUD panels out and opens the points window. The callback given to Initialize
        /// shows the HUD and tweens the panels back in.
        /// </summary>
        private void ShowPointsWindow()
        {
            var counterUi = UiManager.GetOrCreateUi<CNYPointsUI>(_gameSession);
            _ui.PanelsAnimator.TweenOut();
            counterUi.Initialize(()=>
            {
                _ui.Show();
                _ui.PanelsAnimator.TweenIn();
            }).ShowWindow();
        }

        /// <summary>
        /// Inspector button that renumbers the proxies by their list position, so the third proxy
        /// gets Id 3 and matches puzzle 3.
        /// </summary>
        [Button]
        private void SetAnimatedItemsIds()
        {
            for (var i = 1; i <= AnimatedPuzzleItems.Count; i++)
            {
                var proxy = AnimatedPuzzleItems[i - 1];
                proxy.Id = i;
                proxy.UpdateName();
            }
        }

        private void UpdateView(PuzzleStateData data)
        {
            // If no current entry comes back, nothing is rebuilt: the puzzle, lantern and bag stay
            // as they were.
            _current = data.GetOrInitCurrent(PuzzlePartsIds);
            if (_current == null)
            {
                return;
            }

            var openedIds = _current.Opened;
            
            
            // Destroys any previous puzzle instance before loading the one for the current id.
            var puzzle = UpdatePuzzle(_current.Id);
            SetPuzzleState(puzzle, openedIds);
            
            var completedIds = data.GetCompletedIds();
            // Lantern pictures follow all completed puzzles, not only the current one.
            SetLantern(completedIds);
            BagWidget.Initialize(data);
            UpdateCurrentPointsToCompleteCurrentPuzzle(puzzle);
        }

        /// <summary>
        /// Remaining parts equal the parts in the prefab minus those already opened, clamped at
        /// zero: 12 parts with 5 opened gives 7. The value is stored on the model and saved at
        /// once.
        /// </summary>
        private void UpdateCurrentPointsToCompleteCurrentPuzzle(CNYPuzzle puzzle)
        {
            var currentPointsToCompleteCurrentPuzzle = Mathf.Clamp(puzzle.Parts.Count - _current.Opened.Count, 0, int.MaxValue);
            _model.PuzzleData.PartsToCompleteCurrent = currentPointsToCompleteCurrentPuzzle;
            _gameSession.PlayerProgress.SavePlayerProgress(false);
        }

        /// <summary>
        /// Raises MoveToLanternClick before the camera starts and MoveToLanternComplete after it
        /// arrives. The progress bar is shown only if the camera ended at the lantern.
        /// </summary>
        private void OnForwardClick()
        {
            HUDTweenOut();
            OnQueueTrigger(Resumers.MoveToLanternClick);
            CameraAnimator.MoveToLantern(() => 
            {
                _ui.SetBarState(CameraAnimator.CurrentState == CNYCameraAnimator.State.Lantern);
                HUDTweenIn();
                OnQueueTrigger(Resumers.MoveToLanternComplete);
            });
        }

        /// <summary>
        /// Holds one EventSystem blocker for the whole tween and releases it in the tween's
        /// completion, before the optional callback runs.
        /// </summary>
        private void HUDTweenIn(Action callback = null)
        {
            EventSystemController.IncreaseBlockerCount();
            _ui.Show();
            _ui.SetButtonState(CameraAnimator.CurrentState);
            
            _ui.PanelsAnimator.TweenIn(() =>
            {
                EventSystemController.DecreaseBlockerCount();
                callback?.Invoke(); 
            });
        }
        
        /// <summary>
        /// With blockEventSystem false no blocker is taken. hideUi uses this outside the tutorial
        /// so input stays open while the HUD hides.
        /// </summary>
        private void HUDTweenOut(Action callback = null, bool blockEventSystem = true)
        {
            if (blockEventSystem)
            {
                EventSystemController.IncreaseBlockerCount();
            }
            
            _ui.Show();
            
            _ui.PanelsAnimator.TweenOut(() =>
            {
                if (blockEventSystem)
                {
                    EventSystemController.DecreaseBlockerCount();
                }
                
                callback?.Invoke(); 
            });
        }

        /// <summary>
        /// Mirror of OnForwardClick. MoveToPuzzleClick completes tutorial step T4, and
        /// MoveToPuzzleComplete resumes T5.
        /// </summary>
        private void OnBackwardClick()
        {
            HUDTweenOut();
            OnQueueTrigger(Resumers.MoveToPuzzleClick);
            CameraAnimator.MoveToPuzzle(() =>
            {
                _ui.SetBarState(CameraAnimator.CurrentState == CNYCameraAnimator.State.Lantern);
                HUDTweenIn();
                OnQueueTrigger(Resumers.MoveToPuzzleComplete);
            });
        }

        /// <summary>
        /// Every proxy is visited. Those whose Id is in the list get their content created, and all
        /// others have it destroyed.
        /// </summary>
        public void SetLantern(List<int> openedPuzzles)
        {
            foreach (var animatedPuzzleItemProxy in AnimatedPuzzleItems)
            {
                SetLanternItemActivity(animatedPuzzleItemProxy, openedPuzzles.Contains(animatedPuzzleItemProxy.Id));
            }
        }
        
        private static void SetLanternItemActivity(AnimatedPuzzleItemProxy animatedPuzzleItemProxy, bool state)
        {
            // The proxy object is activated in both cases. CreateOrDestroy decides whether its
            // picture exists.
            animatedPuzzleItemProxy.gameObject.SetActive(true);
            animatedPuzzleItemProxy.CreateOrDestroy(state);
        }

        /// <summary>
        /// Looks the proxy up by Id, forces its content to exist, then plays the show animation and
        /// calls complete when it ends.
        /// </summary>
        public void AnimateShowLanternItem(int id, TweenCallback complete)
        {
 
            var item = AnimatedPuzzleItems.Find(proxy => proxy.Id.Equals(id));
            SetLanternItemActivity(item, true);
            item.AnimateShow(1, complete);
        }

        public string GetPath(int id)
        {
            return string.Format(PuzzlePrefabPath, id);
        }

        /// <summary>
        /// Clears before instantiating, so at most one puzzle instance sits under PuzzleRoot.
        /// </summary>
        public CNYPuzzle UpdatePuzzle(int id)
        {
            Clear();
            _puzzleInstance = InstantiatePuzzle(id);

            return _puzzleInstance;
        }

        public void Clear()
        {
            if (_puzzleInstance != null)
            {
                _puzzleInstance.gameObject.SafeDestroy();
                _puzzleInstance = null;
            }
        }

        public CNYPuzzle InstantiatePuzzle(int id)
        {
            // Loads the prefab's CNYPuzzle component by path and instantiates it as a child of
            // PuzzleRoot.
            var go = ResourcesProxy.Load<CNYPuzzle>(GetPath(id));
            var puzzle = InstantiateProxy.Inst(go, PuzzleRoot);
            puzzle.gameObject.SetActive(true);
            puzzle.transform.Reset();
            
            return puzzle;
        }

        public void SetPuzzleState(CNYPuzzle puzzle, List<int> ids)
        {
            // Gives the puzzle the opened ids and the coin prefab for parts that are still closed.
            puzzle.Initialize(ids, CoinPrefab);
        }

        public void Update()
        {
            ProcessClick();
        }

        /// <summary>
        /// Only a left-button press on the frame it goes down is handled. It is skipped while the
        /// event system is inactive or a UI blocks input.
        /// </summary>
        private void ProcessClick()
        {
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }

            if (!EventSystemController.IsActiveAndEnabled)
            {
                return;
            }
            
            if (UiManager.IsInputBlockedByUi)
            {
                return;
            }

            var direction = MainCamera.transform;
            // A 2D raycast from the click's world point along the camera's forward axis picks the
            // collider under the cursor.
            var hit = Physics2D.Raycast(MainCamera.ScreenToWorldPoint(Input.mousePosition), direction.forward);

            if (hit.transform == null)
            {
                return;
            }
            
            // Both checks get the same hit, and each one returns unless the hit object has its own
            // component.
            CheckPartClick(hit);
            if (!_blockBagClick)
            {
                CheckBagClick(hit);
            }
        }

        /// <summary>
        /// Ignored while purchase animations run, so the points window cannot open over a sequence
        /// in progress.
        /// </summary>
        private void CheckBagClick(RaycastHit2D hit)
        {
            if (IsAnimationsInProgress())
            {
                return;
            }
            
            if (hit.transform.GetComponent<BagWidgetUI>() == null)
            {
                return;
            }
            Debug.Log($"Click bag");
            ShowPointsWindow();
            
        }

        private bool IsAnimationsInProgress()
        {
            return _puzzlesAnimationsCount > 0;
        }

        /// <summary>
        /// The price comes from the event config's PriceMultiplier.
        /// </summary>
        private int Price(CNYPuzzlePart part)
        {
            return _model.PuzzleConfig.PriceMultiplier;
        }

        /// <summary>
        /// Parts that are already visible are ignored. If the player cannot afford the part, the
        /// points window opens, unless animations are running. Otherwise the part is made visible,
        /// paid for, tracked and shown in the bag.
        /// </summary>
        private void CheckPartClick(RaycastHit2D hit)
        {
            var part = hit.transform.GetComponent<CNYPuzzlePart>();
            
            if (part == null)
            {
                return;
            }

            if (part.IsVisible())
            {
                return;
            }

            var price = Price(part);
            var isEnough = _model.PuzzleData.IsEnough(price);
            if (!isEnough)
            {
                if (IsAnimationsInProgress())
                {
                    return;
                }
                Debug.Log($"Not enough to buy part:{part.Id} for price:{price}");
                ShowPointsWindow();
                return;
            }

            // Marked visible before OnPartClick so a second click on the same part is rejected by
            // the IsVisible check.
            part.Visible = true;
            _model.PuzzleData.Buy(price);
            _model.TrackAction("CURRENCY_SPEND");
            BagWidget.Initialize(_model.PuzzleData);
            
            OnPartClick(part);
        }

        private bool SingleAnimation()
        {
            return _singleAnimation;
        }

        
        /// <summary>
        /// Records the bought part, then builds and starts a fresh queue of animation steps.
        /// AddCompletedPart returns false for an id that is already recorded, and then nothing else
        /// happens.
        /// </summary>
        private void OnPartClick(CNYPuzzlePart part)
        {
            var isNew = _current.AddCompletedPart(part.Id);
            if (!isNew)
            {
                return;
            }

            // Decremented by the open step when the part animation ends. Until then, bag clicks
            // and the points window are held back.
            _puzzlesAnimationsCount++;
            
            OnQueueTrigger(Resumers.PuzzleClick);

            // The puzzle is complete when every part in the current prefab has its id in Opened.
            var isCompleted = _puzzleInstance.Parts.TrueForAll(puzzlePart => _current.Opened.Contains(puzzlePart.Id));
            
            if (isCompleted)
            {
                _current.Complete();
            }


            // Rewards are granted and saved here, before any animation. rewardsHandler later only
            // displays them.
            RewardsPack rewards = _model.GetActiveRewards();
            
            if (rewards != null)
            {
                ApplyRewards(rewards);
            }

            var finished = false;
            if (isCompleted)
            {
                // With PartsCount 10, finishing the tenth puzzle makes the count 10 and ends the
                // event content.
                finished = _model.PuzzleData.GetCompletedIds().Count == PartsCount;
                
                if (finished)
                {
                    _gameSession.ContentManager.Finish(_model, Welrafen.MCMU.GD.OfferFinishReason.Applied);
                }
            }
            
            // Progress is saved before the queue starts, so the purchase and any completion are
            // stored before the animations play.
            _gameSession.PlayerProgress.SavePlayerProgress(false);

            // Only shows the HUD when no purchase animation is counted. If the HUD is already
            // visible, the step completes at once; otherwise it completes when the tween-in ends.
            // After the last puzzle it disables all camera buttons.
            var goToUi = new ActionHandler(handler =>
                {
                    if (IsAnimationsInProgress())
                    {
                        return;
                    }
                    if (_ui.IsVisible())
                    {
                        handler.Complete();
                        return;
                    }
                    
                    HUDTweenIn(handler.Complete);

                    if (finished)
                    {
                        _ui.SetButtonState(CNYCameraAnimator.State.AllDisabled);
                    }
                    
                }
            );
            // Completes at once if the HUD is already hidden. Otherwise it tweens out and takes an
            // input blocker only in single-animation mode.
            var hideUi = new ActionHandler(handler => 
                {
                    if (_ui.IsInvisible())
                    {
                        handler.Complete();
                        return;
                    }
                    
                    HUDTweenOut(handler.Complete, SingleAnimation());
                }
            );
            // Counted as an animation while the camera moves. On arrival it raises
            // MoveToLanternComplete, which the tutorial waits on.
            var moveToLantern = new ActionHandler(handler =>
                {
                    _puzzlesAnimationsCount++;
                    CameraAnimator.MoveToLantern(() =>
                    {
                        _puzzlesAnimationsCount--;
                        handler.Complete();
                        OnQueueTrigger(Resumers.MoveToLanternComplete);
                    });
                }
            );
            // Shakes the bag and waits a short fixed timer before the coin flies.
            var flash = new ActionHandler(handler =>
                {
                    if (SingleAnimation())
                    {
                        EventSystemController.IncreaseBlockerCount();
                    }
                    
                    BagWidget.Shake();

                    Observable.Timer(TimeSpan.FromSeconds(0.1899999976158142)).Subscribe(l =>
                    {
                        if (SingleAnimation())
                        {
                            EventSystemController.DecreaseBlockerCount();
                        }
                        handler.Complete();
                    });
                    
                }
            );
            // Shortly before the coin arrives (the lerp time minus 0.25 s), it spawns the arrival
            // effect at the part's coin root and removes it 2 s later. AddTo(this) ties these
            // timers to this component's lifetime.
            var coinFly = new ActionHandler((handler =>
                {
                    if (SingleAnimation())
                    {
                        EventSystemController.IncreaseBlockerCount();
                    }
                    
                    Observable.Timer(TimeSpan.FromSeconds(IconFlyBehaviour.LerpSettings.GetTime() - 0.25f)).Subscribe(l1 =>
                    {
                        var arrivalEffect = Instantiate(CoinArrivalEffect);
                        arrivalEffect.transform.position = part.GetCoinRoot().position;

                        Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(l2 =>
                        {
                            arrivalEffect.gameObject.SafeDestroy();
                        }).AddTo(this);
                    }).AddTo(this);

                    _gameSession.SoundController.PlaySound(FlyCoinSound, 1f, 1f);
                    AnimateCoinFly(part, () =>
                        {
                            if (SingleAnimation())
                            {
                                EventSystemController.DecreaseBlockerCount();
                            }
                            
                            // The part's own coin is hidden only once the flying coin has reached
                            // it.
                            part.SetCoinVisibility(false);
                        handler.Complete();
                    });
                })
                );
            // Plays the part-opening animation. When it ends, the counter raised at purchase is
            // released and ShowPuzzleItemComplete is raised for the tutorial.
            var open = new ActionHandler(
                (handler =>
                    {
                        if (SingleAnimation())
                        {
                            EventSystemController.IncreaseBlockerCount();
                        }
                        
                        _gameSession.SoundController.PlaySound(MosaicElementOpen, 1f, 1f);
                        _puzzleInstance.AnimateOpenPuzzlePart(part, () =>
                            {
                                if (SingleAnimation())
                                {
                                    EventSystemController.DecreaseBlockerCount();
                                }
                                
                                _puzzlesAnimationsCount--;
                                handler.Complete();
                                OnQueueTrigger(Resumers.ShowPuzzleItemComplete);
                            }
                        );
                    }
                )
            );
            // Plays the animator state by name and uses a fixed 1 s timer as its end, holding the
            // counter and an input blocker for that time.
            var animatePuzzleFly = new ActionHandler((handler =>
                    {
                        _puzzlesAnimationsCount++;
                        EventSystemController.IncreaseBlockerCount();
                        PuzzleAnimator.Play("Puzzle Fly Animation");

                        Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(time =>
                        {
                            _puzzlesAnimationsCount--;
                            EventSystemController.DecreaseBlockerCount();
                            handler.Complete();
                        });
                    }
                )
            );
            // Runs before updateView, so _current.Id still names the puzzle just completed and its
            // lantern picture is the one shown.
            var animate = new ActionHandler(handler =>
                {
                    _gameSession.SoundController.PlaySound(PictureOnLanternSound, 1f, 1f);
                    AnimateShowLanternItem(_current.Id,
                        () =>
                        {
                            handler.Complete();
                            OnQueueTrigger(Resumers.ShowLanternItemComplete);
                        }
                    );
                }
            );

            // Rebuilds the scene from saved data. GetOrInitCurrent then picks the next puzzle, and
            // its prefab replaces the completed one.
            var updateView = new ActionHandler(handler =>
            {
                UpdateView(_model.PuzzleData);
                handler.Complete();
            });
            // Blocks input while the HUD progress bar animates to the model's new progress over
            // 0.5 s.
            var updateProgress = new ActionHandler(handler =>
            {
                EventSystemController.IncreaseBlockerCount();
                _ui.AnimateProgress(_model.GetProgressState(), 0.5f, () =>
                {
                    EventSystemController.DecreaseBlockerCount();
                    handler.Complete();
                });
            });
            // Refreshes reward visibility in the HUD and shows the already-granted rewards,
            // completing when the model calls back.
            var rewardsHandler = new ActionHandler(handler =>
            {
                _ui.UpdateRewardsVisibility(_model.Rewards);
                _model.ShowReward(rewards, handler.Complete);
            });
            // Uses the tutorial UI's final page as the closing screen and destroys that UI when
            // its callback fires.
            var showFinal = new ActionHandler(handler =>
            {
                PuzzleCNYSceneTutorialUI tutorialUI = UiManager.GetOrCreateUi<PuzzleCNYSceneTutorialUI>(_gameSession);
                tutorialUI.Initialize();
                tutorialUI.Show();
                tutorialUI.SetPage(tutorialUI.PageFinal);
                tutorialUI.SetCallback(() =>
                {
                    tutorialUI.Destroy();
                    handler.Complete();
                });
            });

            // Turns on the final sounds and particles and completes after the particle system's
            // main duration.
            var showFinalFx = new ActionHandler(handler =>
            {
                finalSounds.Initialize(_gameSession.SoundController);
                finalSounds.enabled = true;
                finalSounds.Play();
                FinalParticles.gameObject.SetActive(true);
                Observable.Timer(TimeSpan.FromSeconds(FinalParticles.main.duration)).Subscribe(l =>
                {
                    handler.Complete();
                });
            });
            
            // Recomputes the remaining part count for the puzzle now on screen, which after
            // updateView is the next puzzle.
            var localUpdatePoints = new ActionHandler(handler =>
            {
                UpdateCurrentPointsToCompleteCurrentPuzzle(_puzzleInstance);
            });


            // The queue is built from the outcome: an ordinary purchase without rewards runs
            // hideUi, moveToLantern, flash, coinFly, open, the bar update, goToUi and
            // localUpdatePoints. A completed puzzle adds the fly, a second camera move, the
            // lantern picture, the view rebuild and the progress animation. Rewards add hide,
            // display and show, plus the final screens after the last puzzle.
            _standardQueue = new HandlerQueue();
            
            _standardQueue.Enqueue(hideUi);
            _standardQueue.Enqueue(moveToLantern);
            _standardQueue.Enqueue(flash);
            _standardQueue.Enqueue(coinFly);
            _standardQueue.Enqueue(open);


            if (isCompleted)
            {
                _standardQueue.Enqueue(animatePuzzleFly);
                _standardQueue.Enqueue(moveToLantern);
                // During the tutorial the lantern animation is also set to resume on
                // TutorialHideComplete.
                if (_isTutorial)
                {
                    _standardQueue.Enqueue(animate.SetResumer(Resumers.TutorialHideComplete));
                }
                else
                {
                    _standardQueue.Enqueue(animate);
                }
                
                _standardQueue.Enqueue(updateView);
            }

            // Sets the bar for wherever the camera ended before the HUD is shown again.
            _standardQueue.Enqueue(new ActionHandler(handler =>
            {
                _ui.SetBarState(CameraAnimator.CurrentState == CNYCameraAnimator.State.Lantern);
                handler.Complete();
            }
            ));
            
            _standardQueue.Enqueue(goToUi);

            if (isCompleted)
            {
                _standardQueue.Enqueue(updateProgress);
            }

            if (rewards != null)
            {
                _standardQueue.Enqueue(hideUi);
                _standardQueue.Enqueue(rewardsHandler);
                if (finished)
                {
                    _standardQueue.Enqueue(showFinal);
                    _standardQueue.Enqueue(showFinalFx);
                    _standardQueue.Enqueue(new ActionHandler(handler =>
                    {
                        _ui.SetButtonState(CNYCameraAnimator.State.AllDisabled);
                        _ui.SetBarState(false);
                        handler.Complete();

                    }));
                }

                _standardQueue.Enqueue(goToUi);
            }

            // After the last puzzle the remaining-parts update is skipped.
            if (!finished)
            {
                _standardQueue.Enqueue(localUpdatePoints);
            }
            _standardQueue.Begin();
        }

        /// <summary>
        /// Grants the rewards to player progress, marks the model's current reward as completed and
        /// saves, all before the purchase animations start.
        /// </summary>
        private void ApplyRewards(RewardsPack rewards)
        {
            RewardHelper.ApplyRewards(_gameSession.PlayerProgress, _gameSession, rewards, 0, "story");
            _model.CompleteCurrentReward();
            _gameSession.PlayerProgress.SavePlayerProgress(false);
        }
        
        /// <summary>
        /// Moves a new coin from its spawn point to the part's coin root with IconFlyBehaviour's
        /// lerp settings. complete runs on arrival, and the coin object is destroyed 2 s later.
        /// </summary>
        public void AnimateCoinFly(CNYPuzzlePart part, Action complete)
        {
            GameObject coin = InstantiateFlyCoin();
            var coinModel = new TransformLerpBehaviourModel(
                coin.GetComponent<SpriteRendererAlphaAdapter>(),
                coin.transform.position,
                part.GetCoinRoot().position
            );

            TransformLerpBehaviour.PlaySequence(
                new List<TransformLerpBehaviourModel> {coinModel},
                IconFlyBehaviour.LerpSettings,
                IconFlyBehaviour.LerpSettings.GetTime(),
                () =>
                {
                    Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(l =>
                    {
                        coin.gameObject.SafeDestroy();
                    }).AddTo(this);
                    
                    complete?.Invoke();
                });
        }


        /// <summary>
        /// The coin is parented under IconFlyBehaviour and placed at CoinPosition, but it keeps the
        /// root's z so it stays on the fly plane.
        /// </summary>
        private GameObject InstantiateFlyCoin()
        {
            Transform root = IconFlyBehaviour.transform;
            GameObject coin = Instantiate(FlyCoinPrefab, root);
            coin.transform.Reset();
            coin.transform.position = CoinPosition.position.WithZ(root.position.z);
            return coin;
        }
        /// <summary>
        /// Lerp at 0.5 between white and black gives mid grey, which darkens the listed sprites
        /// over 0.5 s. AnimateDarkOut brings them back to white.
        /// </summary>
        public void AnimateDarkIn(TweenCallback callback)
        {
            AnimateDark(Color.Lerp(Color.white, Color.black, 0.5f), 0.5f, callback);
        }

        public void AnimateDarkOut(TweenCallback callback)
        {
            AnimateDark(Color.white, 0.5f, callback);
        }

        /// <summary>
        /// Every tween is inserted at time 0, so all renderers change together. The callback is
        /// appended after them.
        /// </summary>
        private void AnimateDark(Color to, float duration, TweenCallback callback)
        {
            var sequence = DOTween.Sequence();
            foreach (var renderer in DarkSpriteRenderers)
            {
                sequence.Insert(0, renderer.DOColor(to, duration));
            }
            
            sequence.AppendCallback(callback);
        }

    }
}
