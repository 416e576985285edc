/*
 * Base for windows that list friends with toggles. Initialize caches the MessageManager, fills the
 * elements view and starts with every user selected. Subclasses read GetSelectedUsers to decide
 * whom to message. messagesManager stays null until Initialize runs.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.Managers.Messages;
using Welrafen.Managers.Social;
using UnityEngine;

namespace UI.AskUI
{
    public abstract class FBFriendsUIBase : WindowUIBase
    {
        protected MessageManager messagesManager;
        private static int SHOW_ITEMS_LIMIT = 50;
        [SerializeField] private FBUsersWindowElementsView _elementsView;

        public virtual WindowUIBase Initialize(List<FBUserModel> fbUsers)
        {
            messagesManager = GameSession.MessageManager;
            
            base.Initialize();
                
            _elementsView.Set(fbUsers);
            SetStartSelectionState();
                
            return this;
        }

        public void Clear()
        {
            _elementsView.Clear();
        }

        private void SetStartSelectionState()
        {
            // Ticks every item and the select-all toggle, so the window opens fully selected.
            _elementsView.ApplySelectionToAllSilent(true);
            _elementsView.SetSelectionAllState(true);
        }

        protected List<FBUser> GetSelectedUsers()
        {
            // Builds a new list on each call from the rows currently selected.
            return _elementsView.GetAllSelected().Select(t => t.fbUser).ToList();
        }
    }
}
