/*
 * Binds quest item models to item views by passing OnListElement to the inherited ListView.Set.
 * Available items are enlarged, colored, interactive and animated, get their description key, and
 * can get a frame effect. Completed items are colored and show the completed sprites and mark.
 * Unavailable items use the blind material and cannot be clicked.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.ComponentProxy.Common.Text;
using TMPro;
using UI.Components.Tooltip;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace UI.Stories.LoadingUI.Items
{
    public class StoriesQuestItemsView : ListView<StoriesQuestItemView>
    {
        public Material ColoredMaterial;
        public Material BlindMaterial;
        public Sprite CompletedBackground;
        public Sprite CurrentBackground;
        public Sprite UnavailableBackground;
        public Sprite CompletedFrame;
        public Sprite CurrentFrame;
        public Sprite UnavailableFrame;
        public SpriteAtlas Atlas;

        public void Initialize(List<StoriesQuestItemModel> models)
        {
            Set(models, OnListElement);
        }

        private void OnListElement(StoriesQuestItemModel model, int index, StoriesQuestItemView view)
        {
            view.name = model.Id;
            view.State = model.State;
            // The Available item is the one treated as current and enlarged.
            view.SetAsCurrent(model.State == StoriesQuestState.Available);
            switch (model.State)
            {
                case StoriesQuestState.Unavailable:
                    view.Icon.material = BlindMaterial;
                    view.Background.sprite = UnavailableBackground;
                    view.Frame.sprite = UnavailableFrame;
                    break;
                case StoriesQuestState.Available:
                    view.Icon.material = ColoredMaterial;
                    view.Background.sprite = CurrentBackground;
                    view.Frame.sprite = CurrentFrame;
                    break;
                case StoriesQuestState.Completed:
                    view.Icon.material = ColoredMaterial;
                    view.Background.sprite = CompletedBackground;
                    view.Frame.sprite = CompletedFrame;
                    break;
                default:
                    // Any state without a case throws, so a new StoriesQuestState member needs a
                    // branch here.
                    throw new ArgumentOutOfRangeException();
            }
            view.AvailableMark.SetActive(model.State == StoriesQuestState.Available); 
            view.CompletedMark.SetActive(model.State == StoriesQuestState.Completed); 
            
            view.Count.text = model.Count.ToString();
            // IconId must name a sprite in Atlas; SpriteAtlas.GetSprite returns null for an
            // unknown name.
            view.Icon.sprite = Atlas.GetSprite(model.IconId);
            // Only Available items update the key, so views in other states keep whatever key they
            // had. LocalizedTextModule may be absent.
            if (model.State == StoriesQuestState.Available && view.LocalizedTextModule != null)
            {
                view.LocalizedTextModule.UpdateKey(model.DescriptionKey);
            }
            // The lambda captures this model and view, so the click passes the view back to the
            // model's callback. model.OnClick must be non-null by the time the item is clicked.
            view.OnClickCallback = () => model.OnClick(view);
            // Non-available items cannot be clicked, because the CanvasGroup blocks interaction.
            view.CanvasGroup.interactable = model.State == StoriesQuestState.Available;
            view.Animator.enabled = model.State == StoriesQuestState.Available;
            if (model.State == StoriesQuestState.Available && model.Frame)
            {
                // Create runs on every bind of an Available item whose Frame flag is set.
                view.FrameEffect.Create();
            }
        }
    }
}
