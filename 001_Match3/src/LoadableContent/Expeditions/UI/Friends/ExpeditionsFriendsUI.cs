/*
 * Popup for picking Facebook friends to ask for lives or to send lives to. Initialize spawns one
 * ExpeditionFBFriendView per user. When the list reports Ready, the rows' toggles go into
 * TogglesContainer with all selected, and the scroll is reset. The ask and send buttons post a
 * lives message from the player's Facebook id to every selected friend and then close, or do
 * nothing when no one is selected.
 */
using UnityEngine.AddressableAssets.Components;
using LoadableContent.Expeditions.UI.Friends;
using Welrafen.MCMU.Managers.Messages;
using Welrafen.MCMU.Utils;
using Welrafen.MCMU.GD;
using Welrafen.Managers.Social;
using Weldavo.Core;
using Sirenix.OdinInspector;
using UI.AskUI;
using UI.Core.Popup;
using UI.Core.State;
using UI;
using Newtonsoft.Json;
using UniRx;
using System;
using UnityEngine;
using UnityEngine.UI;
using Collections = System.Collections;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace LoadableContent.Expeditions.UI.Friends
{
    public class ExpeditionsFriendsUI : ExpeditionsPopup
    {
        protected MessageManager messagesManager;

        public ListView ListView;

        public StateViewContainer StateViewContainer;

        public ScrollRect ScrollRect;

        public TogglesContainer TogglesContainer = new TogglesContainer();

        public int CountForElasticity = 6;

        /// <summary>
        /// Switches the StateViewContainer to its "Send" state; AsRequest below works the same way
        /// with "Request".
        /// </summary>
        public void AsSend()
        {
            StateViewContainer.State = "Send";
        }

        public void AsRequest()
        {
            StateViewContainer.State = "Request";
        }

        public void Initialize(ExpeditionModel model, List<FBUserModel> fbUsers)
        {
            base.Initialize(model);

            messagesManager = GameSession.MessageManager;

            ListView.Spawn<FBUserModel, ExpeditionFBFriendView>(fbUsers, null).Ready += (list) =>
            {
                TogglesContainer.Initialize(ListView.ActiveInstancies().Select(o => o.GetComponent<IToggle>()).ToList());
                SetStartSelectionState(TogglesContainer);

                // A coroutine cannot start on an inactive object; in that case OnEnable resets the
                // scroll instead.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(ScrollFix());
                }
            };

            // This runs right after Spawn returns, not inside the Ready handler.
            UpdateElasticityActivity();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            StartCoroutine(ScrollFix());
        }

        private System.Collections.IEnumerator ScrollFix()
        {
            // Waits to the end of the frame, then puts the scroll at its left edge (0) and stops
            // any remaining motion.
            yield return new WaitForEndOfFrame();

            ScrollRect.horizontalNormalizedPosition = 0;
            ScrollRect.StopMovement();
        }

        private void SetStartSelectionState(TogglesContainer togglesContainer)
        {
            togglesContainer.ApplySelectionToAllSilent(true);
            togglesContainer.SetSelectionAllState(true);
        }

        List<FBUser> GetSelectedUsers()
        {
            return TogglesContainer.GetAllSelected().Cast<ExpeditionFBFriendView>().Select(view => view.FbUser).ToList();
        }

        public void OnClick()
        {
        }

        [UIAction]
        public void OnAskClick()
        {
            PlayButtonSound();
            if(!GetSelectedUsers().Any())
            {
                return;
            }

            // Sends the ask-lives message type with the fixed payload "live#1" to the ids of all
            // selected friends.
            messagesManager.SendMessages(GameSession.PlayerProgress.facebookID,
                (int) messagesManager.GetAskLivesMessageType(),
                "live#1",
                GetSelectedUsers().Select(u => u.Id).ToList());
            
            Close();
        }

        [UIAction]
        public void OnSendClick()
        {
            PlayButtonSound();
            if(!GetSelectedUsers().Any())
            {
                return;
            }

            // Works like OnAskClick but uses the send-lives message type.
            messagesManager.SendMessages(GameSession.PlayerProgress.facebookID,
                (int) messagesManager.GetSendLivesMessageType(),
                "live#1",
                GetSelectedUsers().Select(u => u.Id).ToList());
            
            Close();
        }

        [Button]
        public void UpdateElasticityActivity()
        {
            if(ScrollRect == null)
                return;

            if(ListView.Any() == false)
                return;

            int count = ListView.Count();

            ScrollRect.movementType = GetMovementType(count);
        }

        private ScrollRect.MovementType GetMovementType(int count)
        {
            // With the default CountForElasticity of 6, six or more rows scroll elastically and
            // five or fewer are clamped.
            if(count >= CountForElasticity)
                return ScrollRect.MovementType.Elastic;

            return ScrollRect.MovementType.Clamped;

        }
    }
}
