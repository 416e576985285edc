/*
 * Inspector buttons for a StoriesHUDUI. They bind Data to its items view, clear that view, or run
 * AnimateFly with Count and no callback.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Stories.LoadingUI.Items
{
    public class StoriesQuestItemsViewTest : MonoBehaviour
    {
        public List<StoriesQuestItemModel> Data;
        public StoriesHUDUI View;
        public int Count;

        [Button]
        public void Test()
        {
            View.ItemsView.Initialize(Data);
        }

        [Button]
        public void Clear()
        {
            View.ItemsView.Clear();
        }
    
        [Button]
        public void Animate()
        {
            View.AnimateFly(Count, null);
        }
    }
}
