/*
 * Serializable story data: a binding groups an id, a tutorial and its scenes in play order. Each
 * scene gives its prefab resource path, whether it plays on its own, and a director start time.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace Stories
{
    [Serializable]
    public class StoryBinding
    {
        public string Id;
        public StoryTutorial Tutorial;

        [ListDrawerSettings(Expanded = false, HideRemoveButton = false)]
        public List<StorySceneBinding> Scenes = new List<StorySceneBinding>();
    }

    [Serializable]
    public class StorySceneBinding
    {
        public bool AutoPlay;

        [ReadOnly] 
        public string ScenePath;
        
        public float Time;
    }
}
