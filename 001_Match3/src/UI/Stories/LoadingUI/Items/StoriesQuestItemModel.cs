/*
 * Data for one stories quest item, bound to a view by StoriesQuestItemsView. Unity serializes the
 * public fields, but OnClick is a get-only property that only the constructor sets, so
 * inspector-made items have no callback.
 */
using System;

namespace UI.Stories.LoadingUI.Items
{
    [Serializable]
    public class StoriesQuestItemModel
    {
        public StoriesQuestItemModel(StoriesQuestState state, string id, int count, string iconId, string descriptionKey, bool frame, Action<StoriesQuestItemView> onClick)
        {
            OnClick = onClick;
            State = state;
            Count = count;
            IconId = iconId;
            DescriptionKey = descriptionKey;
            Id = id;
            Frame = frame;
        }

        public string Id;
        public StoriesQuestState State;
        public int Count;
        public string IconId;
        public string DescriptionKey;
        public bool Frame;
        public Action<StoriesQuestItemView> OnClick { get; }
    }
}
