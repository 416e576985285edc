/*
 * Expedition-themed bank popup that shows the same standard and full sets as the main bank,
 * including the more-offers tile, but its list views load tiles asynchronously. Initialize sets up
 * the expedition popup base first, then scales the root, stores the full set and fills both views.
 * The staggered animation starts only in the AsyncAwait Ready callback, once the spawned instances
 * can be collected. TryOpenBank is the entry point and passes the expedition ID as the mode. A
 * purchase-finished event always closes the popup, and thanks are shown only on success.
 */
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Events.UIEvents;
using LoadableContent.Expeditions;
using UI.Core.Popup;
using UI.Widgets.Ruby;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using ExpeditionsViews = UI.Bank.ExpeditionsBundleBank.Views;

namespace UI.Bank.BundleBankUI {
    public class ExpeditionsBundleBankUI : ExpeditionsPopup {
        public RubyWidgetUI RubyWidget;
        public ExpeditionsViews.BundlesView BundlesView;
        public ExpeditionsViews.SimpleBundlesView SimpleBundlesView;
        private Models.BundleBankModel _fullModel;
        public ScrollRect ScrollRect;
        private Coroutine _animator;
        public float AnimationOffset = 0.05f;

        [SerializeField] private Transform _root;
        [SerializeField] private float _ipadScale = 0.85f;

        private Vector3 GetBankScale() {
            return ScreenHelper.Is4To3() ? (_ipadScale * Vector3.one).WithZ(1) : Vector3.one;
        }

        /// <summary>
        /// Clears a view's cached instance list when any entry is null; unlike BundleBankUI, this
        /// version does not call a base OnValidate.
        /// </summary>
        private void OnValidate() {
            if (BundlesView.Instances.Any(view => view == null)) {
                BundlesView.Instances.Clear();
            }
            
            if (SimpleBundlesView.Instances.Any(view => view == null)) {
                SimpleBundlesView.Instances.Clear();
            }
        }

        public void Initialize(ExpeditionModel expeditionModel, Models.BundleBankModel simpleModel, Models.BundleBankModel fullModel) {
            Initialize(expeditionModel);

            _root.localScale = GetBankScale();
            simpleModel.SimpleBundles.Add(new Models.MoreOfferModel {
                OnClick = OnClickMoreOffers
            });
            _fullModel = fullModel;
            Initialize(simpleModel);
            RubyWidget.SetGameSession(GameSession);
            // The ruby widget uses the expedition ID as its key and is given no click action.
            RubyWidget.Initialize(expeditionModel.ID, false, null);
        }

        /// <summary>
        /// Stops any running animation first, because the new one is only assigned later inside the
        /// Ready callback.
        /// </summary>
        private void Initialize(Models.BundleBankModel model) {
            if (_animator != null) {
                StopCoroutine(_animator);
                _animator = null;
            }

            // The two view loads are gathered so the Ready callback can read both views'
            // Instances, starting with large tiles and followed by simple ones.
            AsyncAwait<GameObject> asyncAwait = new AsyncAwait<GameObject>();
            asyncAwait.Add(BundlesView.Initialize(model.Bundles));
            asyncAwait.Add(SimpleBundlesView.Initialize(model.SimpleBundles));
            asyncAwait.Ready += list => {
                List<ExpeditionsViews.ViewBase> views = new List<ExpeditionsViews.ViewBase>();
            
                views.AddRange(BundlesView.Instances.Cast<ExpeditionsViews.ViewBase>().ToList());
                views.AddRange(SimpleBundlesView.Instances.Cast<ExpeditionsViews.ViewBase>().ToList());
            
                _animator = StartCoroutine(Animate(views));
                StartCoroutine(ScrollFix());
            };
            asyncAwait.Await();
            
            // This scroll reset runs right away as well as in the callback, so the scroll is reset
            // at the end of this frame even before the tiles finish loading.
            StartCoroutine(ScrollFix());
        }

        private IEnumerator Animate(List<ExpeditionsViews.ViewBase> views) {
            foreach (ExpeditionsViews.ViewBase view in views) {
                view.Animate();

                yield return new WaitForSeconds(AnimationOffset);
            }
        }
        
        private IEnumerator ScrollFix() {
            yield return new WaitForEndOfFrame();
            
            ScrollRect.horizontalNormalizedPosition = 0;
            ScrollRect.StopMovement();
        }

        private void OnClickMoreOffers() {
            GameSession.FSM.State.PlayButtonSound();
            
            Initialize(_fullModel);
        }

        public void Clear() {
            _fullModel = null;
        }

        protected override void OnDisable() {
            base.OnDisable();
            
            Clear();
        }

        protected override void OnUiEvent(UIEventBase e) {
            base.OnUiEvent(e);

            // Unlike the main bank window, the popup closes on failed purchases too.
            switch (e) {
                case InAppPurchaseFinishedEvent purchaseEvent: {
                    if (purchaseEvent.IsSuccess) {
                        GameSession.FSM.State.ShowThanksGiving(() => { });
                    }
                    
                    Close();
                    break;
                }
            }
        }

        public static void TryOpenBank(GameSession gameSession, ExpeditionModel model) {
            UIBehaviour.Behave<ExpeditionsBundleBankUI>(gameSession,
                model.UIHelper.GetBundleBankUIPath(),
                ui => {
                    // Subscriptions are off, so templates always come from the per-mode lists
                    // keyed by the expedition ID.
                    var generator = new BundleBankModelGenerator(gameSession, subscriptions: false);
                    var simpleModel = generator.Generate(model.ID);
                    ui.PlayOpenSound();
                    ui.InstantShow();
                    ui.Initialize(model, simpleModel.Standard, simpleModel.Full);
                }, UIBehaviour.IsBankAvailable,
                () => {
                    gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                });
        }
    }
}
