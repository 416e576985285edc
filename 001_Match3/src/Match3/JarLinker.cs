/*
 * Visual for a jar. Initialize hides every sprite and schedules the first idle glow.
 * SetTypesToGenerateSprites moves the sprite for each type into the locator pack sized for that
 * many types. Update plays the idle animation once its scheduled time passes, and PlayGenerate
 * plays the action animation and pushes the next idle further out.
 */
namespace Match3
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class JarLinker : MonoBehaviour
    {
        /// <summary>
        /// A pack is chosen by its locator count, so every count of types that is used needs a pack
        /// of its own.
        /// </summary>
        public List<Locators>           LocatorPacks;
        public List<TypeToGenerateSprite> Sprites;

        [SerializeField]
        private Animator animation;

        private float nextIdleTime;

        public void Initialize()
        {
            foreach (var sprite in Sprites)
            {
                sprite.SpriteGo.SetActive(false);
            }

            GenerateNextIdleTime(0);
        }

        public void SetTypesToGenerateSprites(List<JarGenerateType> types)
        {
            // Throws if no pack has exactly types.Count locators or if a type has no sprite. Types
            // are placed in list order, type i into locator i.
            var locators = GetLocatorsForCount(types.Count);
            
            for(var i=0;i<types.Count; ++i)
            {
                var t = types[i];
                // Each type owns a single sprite object, so a repeated type moves that same sprite
                // again and it ends up in the later locator. Sprites of types not in the list keep
                // their previous place and active state.
                var sprite = GetSprite(t);
                var locator = locators.LocatorsGo[i];
                SetSpriteIntoLocator(sprite, locator);
            }
        }

        private void SetSpriteIntoLocator(GameObject sprite, GameObject locator)
        {
            sprite.transform.SetParent(locator.transform);
            sprite.transform.localPosition = Vector3.zero;
            sprite.transform.localRotation = Quaternion.identity;
            sprite.transform.localScale = Vector3.one;
            sprite.SetActive(true);
        }

        private Locators GetLocatorsForCount(int count)
        {
            var result = LocatorPacks.FirstOrDefault(s => s.LocatorsGo.Count == count);
            if (result == null)
            {
                throw new Exception("Unknown count of generate type of jar! Must Be [1;3]: count: " + count);
            }

            return result;
        }

        private GameObject GetSprite(JarGenerateType type)
        {
            var res = Sprites.FirstOrDefault(s => s.Type == type);
            if (res == null)
            {
                throw new Exception("Unknown JarGenerateType: " + type + " can't get sprite inside jar");
            }

            return res.SpriteGo;
        }

        private void GenerateNextIdleTime(float delta)
        {
            // The delay is 5 seconds plus a random 3 to 8 seconds plus delta: 8 to 13 seconds
            // after Initialize, and 11 to 16 seconds after either animation.
            nextIdleTime = Time.time + 5 + UnityEngine.Random.Range(3f, 8f) + delta;
        }

        private void Update()
        {
            if (Time.time < nextIdleTime)
            {
                return;
            }

            PlayIdle();
        }

        private void PlayIdle()
        {
            // Restarts the state from its beginning on layer 0, even if it is already playing.
            animation.Play("conveyor_idle_glow_b", 0, 0f);
            GenerateNextIdleTime(3);
        }

        public void PlayGenerate()
        {
            animation.Play("conveyor_action_b", 0, 0f);
            GenerateNextIdleTime(3);
        }

        [Serializable]
        public class Locators
        {
            public List<GameObject> LocatorsGo;
        }

        [Serializable]
        public class TypeToGenerateSprite
        {
            public JarGenerateType Type;
            public GameObject SpriteGo;
        }
    }
}
