/*
 * Story asset holding the item sprite atlas, the resource path of the transition prefab and the
 * list of story bindings that are looked up by id.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;
using UnityEngine.U2D;
using Sirenix.OdinInspector;

namespace Stories
{
    [CreateAssetMenu(menuName = "Stories/StoryEntity")]
    public class StoryEntity : ScriptableObject
    {
        public SpriteAtlas ItemsAtlas;
        public string TransitionPath;

        [ListDrawerSettings(Expanded = false, HideRemoveButton = false, ShowIndexLabels = true)]
        public List<StoryBinding> Bindings = new List<StoryBinding>();

        /// <summary>
        /// Returns the first binding with a matching Id; Equals is called on each binding's Id, so
        /// every Id in the list must be non-null.
        /// </summary>
        public StoryBinding GetBinding(string id)
        {
            return Bindings.FirstOrDefault(binding => binding.Id.Equals(id));
        }

        /// <summary>
        /// Builds the hint key by prefixing the item id, e.g. "tree" gives "story.hint.tree".
        /// </summary>
        public string GetItemHint(string itemId)
        {
            return $"story.hint.{itemId}";
        }
    }
}
