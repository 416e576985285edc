/*
 * Bank window that first shows the standard offer set, with a trailing "more offers" tile that
 * swaps the same window's content to the full set. Each Initialize fills both list views. It then
 * plays the tiles' animations one after another and resets the horizontal scroll to the start
 * after the frame. A successful purchase event opens the thanks window and closes this one, and
 * disabling the window drops the stored full set.
 */
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Events.UIEvents;
using UI.Widgets.Ruby;

namespace UI.Bank.BundleBankUI {
    public class BundleBankUI : WindowUIBase {
        public RubyWidgetUI RubyWidget;
        public Views.BundlesView BundlesView;
        public Views.SimpleBundlesView SimpleBundlesView;
        /// <summary>
        /// Held until "more offers" is clicked; cleared by Clear on disable.
        /// </summary>
        private Models.BundleBankModel _fullModel;
        public ScrollRect ScrollRect;
        /// <summary>
        /// The running staggered animation; it is stopped before a new one starts so two sequences
        /// never drive the tiles at once.
        /// </summary>
        private Coroutine _animator;
        /// <summary>
        /// Delay in seconds between one tile's animation trigger and the next.
        /// </summary>
        public float AnimationOffset = 0.05f;

        [SerializeField] private Transform _root;
        [SerializeField] private float _ipadScale = 0.85f;

        /// <summary>
        /// On 4:3 screens the root shrinks on x and y while z stays 1, e.g. 0.85 gives (0.85, 0.85,
        /// 1).
        /// </summary>
        private Vector3 GetScale() {
            return ScreenHelper.Is4To3() ? (_ipadScale * Vector3.one).WithZ(1) : Vector3.one;
        }

        protected override void OnValidate() {
            base.OnValidate();
            
            // If any cached instance reference is null, the whole list is cleared, not just the
            // null entries.
            if (BundlesView.Instances.Any(view => view == null)) {
                BundlesView.Instances.Clear();
            }
            
            if (SimpleBundlesView.Instances.Any(view => view == null)) {
                SimpleBundlesView.Instances.Clear();
            }
        }

        public void Initialize(Models.BundleBankModel simpleModel, Models.BundleBankModel fullModel) {
            _root.localScale = GetScale();
            // The tile is appended to the caller's model after the generator's column sort, so it
            // sits last in the simple list.
            simpleModel.SimpleBundles.Add(new Models.MoreOfferModel {
                OnClick = OnClickMoreOffers
            });
            _fullModel = fullModel;
            Initialize(simpleModel);
            RubyWidget.SetGameSession(GameSession);
            RubyWidget.Initialize("default", true, () => {
                UIEventManager.OnEvent(new OpenBankWindowEvent());

                GameSession.FSM.State.PlayButtonSound();
            });
        }

        /// <summary>
        /// Also called by OnClickMoreOffers to replace the shown set; large tiles animate before
        /// simple ones.
        /// </summary>
        public void Initialize(Models.BundleBankModel model) {
            BundlesView.Initialize(model.Bundles);
            SimpleBundlesView.Initialize(model.SimpleBundles);

            var views = new List<Views.ViewBase>();
            views.AddRange(BundlesView.Instances.Cast<Views.ViewBase>().ToList());
            views.AddRange(SimpleBundlesView.Instances);

            if (_animator != null) {
                StopCoroutine(_animator);
                _animator = null;
            }

            _animator = StartCoroutine(Animate(views));
            // Waits for the end of the frame, after the new tiles are laid out, then snaps the
            // scroll to the left edge and stops any inertia.
            StartCoroutine(ScrollFix());
        }

        private IEnumerator Animate(List<Views.ViewBase> views) {
            foreach (Views.ViewBase view in views) {
                view.Animate();

                yield return new WaitForSeconds(AnimationOffset);
            }
        }

        private IEnumerator ScrollFix() {
            yield return new WaitForEndOfFrame();

            ScrollRect.horizontalNormalizedPosition = 0;
            ScrollRect.StopMovement();
        }

        public void OnClickMoreOffers() {
            GameSession.FSM.State.PlayButtonSound();
            
            // The full set has no more-offers tile, so this switch happens only once per opening.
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
            
            // Failed purchases leave the window open.
            if (e is InAppPurchaseFinishedEvent purchaseEvent && purchaseEvent.IsSuccess) {
                UiManager.GetOrCreateUi<ThanksGivingUI.ThanksGivingUI>(GameSession).Initialize(delegate { }).InstantShow();
                
                Close();
            }
        }

        protected override void OnClosed() {
            base.OnClosed();
        }
    }
}
