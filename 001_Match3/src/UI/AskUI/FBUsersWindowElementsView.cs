/*
 * Toggle list of friends that binds each FBUserModel to a ToggleFBUsersView row. The scroll rect
 * is made elastic only when there are enough rows. Select-all clicks play the button click sound
 * on top of the base handling.
 */
using System.Collections.Generic;
using Events.UIEvents;
using Sirenix.OdinInspector;
using UnityEngine.UI;

namespace UI.AskUI
{
    public class FBUsersWindowElementsView : Weldavo.Core.ToggleListView<ToggleFBUsersView>
    {
        public ScrollRect ScrollRect;
        public int CountForElasticity = 30;

        public void Set(List<FBUserModel> models)
        {
            Set(models, (model, i, view) =>
            {
                view.SetFBUser(model.FbUserId);
                // The name is shown as first name, a line break, then last name; this replaces the
                // first-name-only text that SetFBUser just wrote.
                view.SetName(
                    string.Format("{0}\n{1}", model.FbUserId.FirstName, model.FbUserId.Lastname));
            });
            UpdateElasticityActivity();
        }

        public override void OnValidate()
        {
            base.OnValidate();
            if (ScrollRect == null)
            {
                // In the editor, an empty ScrollRect field is filled from the first ScrollRect
                // found among the children.
                ScrollRect = GetComponentInChildren<ScrollRect>();
            }
        }

        [Button]
        public void UpdateElasticityActivity()
        {
            // With no ScrollRect or no instances, this returns and leaves the movement type as it
            // was.
            if (ScrollRect == null)   
            {
                return;
            }

            if (Instances == null)
            {
                return;
            }
            
            int shows = Instances.Count;
            
            ScrollRect.movementType = GetMovementType(shows);
        }

        private ScrollRect.MovementType GetMovementType(int count)
        {
            // The threshold is inclusive: with the default of 30, 30 rows give Elastic and 29 give
            // Clamped.
            return count >= CountForElasticity ? ScrollRect.MovementType.Elastic : ScrollRect.MovementType.Clamped;
        }

        protected override void OnSelectAllClicked(bool state)
        {
            base.OnSelectAllClicked(state);
            
            UIEventManager.OnEvent(new PlaySound(AudioClipName.button_click, 1));
        }
    }
}
