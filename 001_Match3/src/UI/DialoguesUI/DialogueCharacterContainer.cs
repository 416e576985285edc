/*
 * Manages one character slot in the dialogue window and loads that slot's character prefab through
 * Addressables. Set clears the slot, records the new template in Current and starts an
 * asynchronous instantiate. When the instantiate finishes, the new object is kept only if Current
 * still refers to that same template. A darkness request that arrives before any instance exists
 * is stored in initedCallback and replayed once, right after the load completes. Only the latest
 * pending request is kept. Darkening also shrinks the whole container, independently of the
 * character's colour tint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Welrafen.MCMU.GD;
using Helpers;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UI.DialoguesUI
{
    public class DialogueCharacterContainer : MonoBehaviour
    {
        public DialogueCharacter Instance;
        public IDialogueTemplate Current;

        /// <summary>
        /// This is a format string with a {0} placeholder for the character key. Passing a null or
        /// empty root to Set falls back to the default path.
        /// </summary>
        private string Root
        {
            get { return string.IsNullOrEmpty(_root) ? DEFAULT_ROOT : _root; }
        }
        private const string DEFAULT_ROOT = "Assets/Prefabs/Dialogues/{0}.prefab";
        private string _root;

        /// <summary>
        /// Holds the latest deferred darkness request. A new request overwrites an earlier one, and
        /// the field is nulled after it runs.
        /// </summary>
        private Action initedCallback;

        public bool IsEquals(IDialogueTemplate other)
        {
            // Returns false while no instance is loaded, so Set restarts the load in that case
            // even if the data matches.
            if (Instance == null) return false;
            return Current.GetCharacter == other.GetCharacter &&
                   Current.GetEmotion == other.GetEmotion &&
                   Current.GetModifier == other.GetModifier;
        }

        public void Set(IDialogueTemplate data, string root = null)
        {
            if (data == null)
            {
                Clear();
                return;
            }

            // If the same character, emotion and modifier are already shown, the slot keeps its
            // instance, and its root and darkness are left as they are.
            if (IsEquals(data)) return;
            _root = root;
            Clear();
            Current = data;
            LoadPrefab(data, (go, template) =>
            {
                // This is a reference comparison. A later Set or Clear changes Current, so a load
                // that finishes late destroys its own object instead of replacing the newer one.
                if (Current != template)
                {
                    Destroy(go);
                    return;
                }

                go.transform.SetParentAndReset(transform);
                var instance = go.GetComponent<DialogueCharacter>();
                instance.SetPosition(data.GetPosition);
                if (Instance != null)
                {
                    transform.localScale = Vector3.one;
                    Destroy(Instance);
                }

                Instance = instance;
                // Applies the darkness requested while the prefab was loading, then drops it so it
                // does not run again on a later load.
                initedCallback.CallSafe();
                initedCallback = null;
            });
        }

        /// <summary>
        /// Tries three keys in order: the exact character, emotion and modifier; then the same
        /// character as Neutral with None; then a fixed fallback character as Neutral with None.
        /// For example, with the default root, the first lookup is
        /// "Assets/Prefabs/Dialogues/{Character}_{Emotion}_Mic.prefab". If no key resolves, nothing
        /// is instantiated and the callback never fires.
        /// </summary>
        private void LoadPrefab(IDialogueTemplate data, Action<GameObject, IDialogueTemplate> callback)
        {
            var path = $"{data.GetCharacter}_{data.GetEmotion}_{data.GetModifier}";
            IResourceLocation location = FindCharacter(path);
            if (location != null)
            {
                InstantiateCharacter(location, data, callback);
                return;
            }
            path = $"{data.GetCharacter}_{DialogueTemplate.CharacterEmotion.Neutral}_{DialogueTemplate.CharacterModifer.None}";
            location = FindCharacter(path);
            if (location != null)
            {
                InstantiateCharacter(location, data, callback);
                return;
            }
            path = $"Mr_Anonim_{DialogueTemplate.CharacterEmotion.Neutral}_{DialogueTemplate.CharacterModifer.None}";
            location = FindCharacter(path);
            if (location != null)
            {
                InstantiateCharacter(location, data, callback);
            }
        }

        private IResourceLocation FindCharacter(string character)
        {
            IList<IResourceLocation> locations = new List<IResourceLocation>();
            // Any stops at the first locator that resolves the formatted path, so locations holds
            // that locator's results, and the first of them is used.
            var isFounded = Addressables.ResourceLocators.Any(locator => locator.Locate((object) string.Format(Root, character), out locations));
            return !isFounded ? null : locations.First();
        }

        private static void InstantiateCharacter(IResourceLocation location, IDialogueTemplate data,
            Action<GameObject, IDialogueTemplate> callback)
        {
            var handle = Addressables.InstantiateAsync(location);
            // Passes the original template along with the object so that the caller can tell
            // whether the result is still wanted.
            handle.Completed += delegate(AsyncOperationHandle<GameObject> operationHandle)
            {
                if (operationHandle.Result != null)
                {
                    callback?.Invoke(operationHandle.Result, data);
                    return;
                }

                Debug.LogError($"Character not found: {location}");
            };
        }

        /// <summary>
        /// The colour fade is deferred until the character has loaded, but the 0.5 s scale tween on
        /// the container starts immediately.
        /// </summary>
        public void SetDarkness(bool state)
        {
            if (Instance != null)
            {
                Instance.AnimeDarkness(state);
            }
            else
            {
                initedCallback = () => { Instance.AnimeDarkness(state); };
            }

            AnimateDarknessScale(state);
        }

        public void SetDarknessInstant(bool state)
        {
            if (Instance != null)
            {
                Instance.AnimeDarknessInstant(state);
            }
            else
            {
                initedCallback = () => { Instance.AnimeDarknessInstant(state); };
            }

            transform.localScale = GetDarknessScale(state) * Vector3.one;
        }

        private void AnimateDarknessScale(bool state)
        {
            UIHelper.TweenUIElementScale(transform, GetDarknessScale(state), 0.5f, 0f);
        }

        /// <summary>
        /// A darkened slot shrinks to 90% of its size; an active one stays at full size.
        /// </summary>
        private static float GetDarknessScale(bool state)
        {
            return state ? 0.9f : 1f;
        }

        /// <summary>
        /// Nulling Current first makes any load still in flight discard its result. The scale is
        /// reset only when an instance was actually destroyed.
        /// </summary>
        public void Clear()
        {
            Current = null;
            if(Instance == null) return;
            Instance.gameObject.SafeDestroy();
            Instance = null;
            transform.localScale = Vector3.one;
        }
    }
}
