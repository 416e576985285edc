using System;

namespace Stories
{
    /// <summary>The tutorial a story binding names for its scenes' first play; set up in the editor, read by no code yet.</summary>
    [Serializable]
    public class StoryTutorial
    {
    }
}
