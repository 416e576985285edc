/*
 * Shows one child object per emotion on a character. Each emotion asset carries a string Id, and
 * the component keeps a serialized list that pairs emotion assets with target GameObjects.
 * Applying an emotion turns on only the targets bound to it. If nothing is bound to that emotion,
 * the Standard emotion is applied instead. The proxy type wraps the component for the
 * ComponentProxy system.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Stories.Emotions
{
    [CreateAssetMenu(menuName = ComponentPath + nameof(CharacterEmotionEntity))]
    public class CharacterEmotionEntity : ScriptableObject
    {
        public string Id;

        private const string ComponentPath = "#Stories/";
    }
    
    public class EmotionalCharacter : MonoBehaviour
    {
        [SerializeField] private List<Binding> Bindings = new List<Binding>();

        [Serializable]
        private class Binding
        {
            public CharacterEmotionEntity EmotionEntity;
            public GameObject Target;
        }

        public CharacterEmotionEntity Standard;

        public CharacterEmotionEntity Find(string id)
        {
            // Matching is by the Id string, not by asset reference, so when several bindings share
            // an Id the earlier one in the list is returned.
            return this.Bindings.First(binding => binding.EmotionEntity.Id == id).EmotionEntity;
        }

        private bool Apply(CharacterEmotionEntity entity)
        {
            bool hasTarget = false;

            foreach (Binding binding in this.Bindings)
            {
                // Bindings are compared to the requested asset by reference. Every binding's
                // target is switched off unless it belongs to the requested entity, so an unbound
                // entity hides all targets.
                bool active = binding.EmotionEntity == entity;
                
                if (binding.Target != null)
                {
                    binding.Target.gameObject.SetActive(active);   
                }

                if (active)
                {
                    hasTarget = true;
                }
            }

            // The result is true when any binding references the entity, even if that binding's
            // Target is null.
            return hasTarget;
        }

        public void TryApply(CharacterEmotionEntity entity)
        {
            if (Apply(entity))
            {
                return;
            }

            // The first pass has already hidden every target, so if Standard is also unbound the
            // character ends up showing nothing.
            Apply(Standard);
        }
    }

    public class EmotionalCharacterProxy : ComponentProxy<EmotionalCharacter>
    {
    }
}
