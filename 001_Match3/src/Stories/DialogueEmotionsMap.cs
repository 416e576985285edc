/*
 * Editor-created asset that maps a dialogue id to a character and an emotion name. GetBinding
 * returns the first entry whose Id equals the given id exactly, so with duplicate ids the earlier
 * list entry wins.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Stories
{
    [CreateAssetMenu(menuName = "Stories/DialogueEmotionsMap")]
    public class DialogueEmotionsMap : ScriptableObject
    {
        [Serializable]
        public struct Binding
        {
            public string Id;
            public string Character;
            public string Emotion;
        }

        [SerializeField] private List<Binding> List = new List<Binding>();

        public Binding GetBinding(string id)
        {
            return List.FirstOrDefault(element => element.Id == id);
        }
    }
}
