/*
 * Shows one reward tooltip shared by all leaderboard rows, scaled in over a row's chest. ShowAt on
 * a different row while one is open stores that row and its rewards and starts Hide. When the hide
 * tween ends, OnHided replays ShowAt for the stored row. Clicks reported through HandleClick are
 * kept until LateUpdate, which hides the tooltip when the click landed outside its own children
 * and outside the current and pending chests. Initialize must run first because SetRewards reads
 * gameSession.GameData.
 */
using System.Collections.Generic;
using Weldavo.Core.Common;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.PP;
using DG.Tweening;
using UnityEngine;
using Utils.LocaleData;
using Sequence = DG.Tweening.Sequence;

namespace Welrafen.MCMU.UI.Tournaments
{
    public class TOLeaderBoardTooltip : MonoBehaviour
    {
        private GameSession gameSession;
        
        [SerializeField]
        private List<ImageAndTextView> items;
        [SerializeField]
        private List<GameObject> raycastChilds;
        /// <summary>
        /// The row currently shown. Null means hidden or hiding, because Hide clears it when the
        /// hide tween starts.
        /// </summary>
        private TOLeaderBoardRenderer curRenderer;
        /// <summary>
        /// The row to show once the current hide tween completes, with its rewards in nextRewards.
        /// </summary>
        private TOLeaderBoardRenderer nextRenderer;
        private List<Reward> nextRewards;
        private Sequence sequence;
        private GameObject clickedGO;
        
        public void Initialize( GameSession gameSession )
        {
            this.gameSession = gameSession;
            // Starts hidden at zero scale, which Show also begins from.
            transform.localScale = Vector3.zero;
            gameObject.SetActive(false);
        }

        public void SetRewards( List<Reward> rewards )
        {
            // All slots are hidden first, so slots left over from a longer earlier list do not
            // stay visible.
            items.Do(a => { a.gameObject.SetActive(false); });
            
            for ( var i = 0; i < rewards.Count; i++ )
            {
                var desc = RewardHelper.GetRewardDescription( gameSession.GameData , rewards[i] , RewardHelper.RewardDescriptionType.SHORT );
                items[i].SetImageFromAtlas( desc.Icon );
                items[i].SetText( desc.Count.Localize() );
                items[i].gameObject.SetActive( true );
            }
        }
        
        public void ShowAt( TOLeaderBoardRenderer renderer , List<Reward> rewards )
        {
            // Asking again for the open row does nothing, so clicking the same chest twice does
            // not close or reopen it.
            if (curRenderer == renderer) return;
            
            // Switching rows: with row A open, a click on B stores B, hides A, and OnHided shows B
            // after the 0.2 s tween.
            if ( curRenderer != null )
            {
                nextRenderer = renderer;
                nextRewards  = rewards;
                Hide();
                return;
            }
            
            curRenderer = renderer;
            transform.position = renderer.GetChestPosition();
            SetRewards( rewards );
            Show();
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            // The scale is reset to zero before tweening to 1 over 0.2 s, so Show always grows
            // from nothing.
            sequence             = DOTween.Sequence();
            sequence.Append( transform.DOScale( 1 , 0.2f ) );
            sequence.AppendCallback( () =>
                                     {
                                         sequence = null;
                                     });
        }
        
        public void Hide()
        {
            // Cleared before the tween, so a ShowAt during the hide tween takes the direct show
            // path instead of queuing.
            curRenderer = null;
            sequence    = DOTween.Sequence();
            sequence.Append( transform.DOScale( 0 , 0.2f ) );
            sequence.AppendCallback( () =>
                                     {
                                         sequence = null;
                                         OnHided();
                                     });
        }
        
        /// <summary>
        /// Called on every scroll change and acts only when a row's tooltip is showing.
        /// </summary>
        public void HideIfNeed()
        {
            if ( curRenderer == null ) return;

            Hide();
        }

        private void OnHided()
        {
            if ( nextRenderer != null )
            {
                // curRenderer is null here, so ShowAt shows directly without touching the pending
                // fields, which are cleared afterwards.
                ShowAt(nextRenderer, nextRewards);
                nextRenderer = null;
                nextRewards  = null;
            }
        }
        
        private void LateUpdate()
        {
            // Each recorded click is evaluated once and then dropped, whether or not it closed the
            // tooltip.
            if (clickedGO != null)
            {
                if (curRenderer != null && 
                    !raycastChilds.Contains(clickedGO) && 
                    clickedGO != curRenderer.GetChestGO() &&
                    (nextRenderer == null || clickedGO != nextRenderer.GetChestGO()))
                {
                    Hide();
                }

                clickedGO = null;
            }
        }

        /// <summary>
        /// Only records the object; the decision waits until LateUpdate, and only the last object
        /// reported in a frame is checked.
        /// </summary>
        public void HandleClick( GameObject go )
        {
            clickedGO = go;
        }
    }
}
