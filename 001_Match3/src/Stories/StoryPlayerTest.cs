/*
 * Test driver: on Start it initializes the referenced StoryPlayer with StoryEntity, plays binding
 * Id and resumes it. An inspector button jumps to binding TransitToId.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Stories
{
    public class StoryPlayerTest : MonoBehaviour
    {
        public StoryPlayer StoryPlayer;

        [InlineEditor(InlineEditorModes.GUIOnly, InlineEditorObjectFieldModes.Boxed)]
        public StoryEntity StoryEntity;

        public string Id;
        public string TransitToId;


        private void Start()
        {
            // Setup is skipped when the player already has an entity, so it is not initialized
            // twice.
            if (StoryPlayer.Entity != null)
                return;

            StoryPlayer.Initialize(StoryEntity);
            StoryPlayer.Set(Id);
            StoryPlayer.Resume();
        }

        [Button]
        public void TransitTo()
        {
            // When the new binding's scene has a different path, this goes through the player's
            // transition.
            StoryPlayer.Set(TransitToId);
            StoryPlayer.Resume();
        }
    }
}
