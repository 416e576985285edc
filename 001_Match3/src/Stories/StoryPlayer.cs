/*
 * Plays a story as a queue of timeline scenes. Initialize takes the story asset and preloads a
 * hidden transition, SetCallbacks supplies the caller's handlers, and Set(id) fills the queue from
 * one binding and starts its first scene paused. Each scene prefab is loaded from its resource
 * path and wired so that its micro-scene completion dequeues the next scene and its final
 * completion reaches the caller once. A scene with the same path as the one on screen reuses that
 * instance with a new start time, while a different path is swapped in behind the transition.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Sirenix.OdinInspector;
using Stories.Transitions;
using UnityEngine;

namespace Stories
{
    public class StoryPlayer : MonoBehaviour
    {
        [ShowInInspector]
        [ReadOnly]
        [InlineEditor(InlineEditorModes.GUIOnly, InlineEditorObjectFieldModes.Boxed)]
        [NonSerialized]
        public StoryEntity Entity;

        [ShowInInspector]
        [ReadOnly]
        [InlineEditor(InlineEditorModes.GUIOnly, InlineEditorObjectFieldModes.Boxed)]
        [NonSerialized]
        private StoryScenePlayer _currentScenePlayer;

        [ShowInInspector] [ReadOnly] [NonSerialized] private StorySceneBinding _currentSceneBinding;
        /// <summary>
        /// Scenes still to play for the current binding, in list order; Set replaces the queue and
        /// each PlayNextSceneBinging dequeues one.
        /// </summary>
        [ShowInInspector] private Queue<StorySceneBinding> _scenes = new Queue<StorySceneBinding>();
        private Action _onComplete;
        private Action _onFinal;

        /// <summary>
        /// One transition instance is reused for every scene change; Initialize creates it and then
        /// hides it until a scene path changes.
        /// </summary>
        private StoryTransition _transition;

        public void Initialize(StoryEntity entity)
        {
            Entity = entity;
            // Initialize must run before Set, because Set and LoadOrTransit both use Entity and
            // _transition.
            _transition = LoadTransition(Entity.TransitionPath, true);
            _transition.gameObject.SetActive(false);
        }

        public void SetCallbacks(Action onComplete, Action onFinal)
        {
            _onComplete = onComplete;
            _onFinal = onFinal;
        }

        private void OnDisable()
        {
            if (_transition != null && _transition.gameObject != null)
            {
                _transition.gameObject.SafeDestroy();
                _transition = null;
            }
        }

        /// <summary>
        /// Plays the entity's first binding; the Bindings list must not be empty.
        /// </summary>
        public void Set()
        {
            Set(Entity.Bindings[0].Id);
        }

        /// <summary>
        /// The id must match a binding, or binding is null here. Any scenes left over from an
        /// earlier binding are dropped.
        /// </summary>
        public void Set(string id)
        {
            StoryBinding binding = Entity.GetBinding(id);
            _scenes = new Queue<StorySceneBinding>(binding.Scenes);

            PlayNextSceneBinging(true);
        }

        /// <summary>
        /// The queue must not be empty when this is called; OnCompleteScene checks that before
        /// calling it.
        /// </summary>
        public void PlayNextSceneBinging(bool pause)
        {
            StorySceneBinding scene = _scenes.Dequeue();

            LoadOrTransit(scene,
                player =>
                {
                    _currentSceneBinding = scene;
                    ApplyBindingToPlayer(player, scene);
                },
                player =>
                {
                    // Resume first sets speed 1 and restarts the director, so Pause then only sets
                    // the speed back to 0. Both sides of the non-short-circuit | are evaluated,
                    // and the scene stays paused when it is not AutoPlay or pause is true. Set
                    // passes true, so a story's first scene waits for Resume, while a later
                    // AutoPlay scene plays on.
                    player.Resume();
                    if (!scene.AutoPlay | pause == true)
                        player.Pause();
                }
            );
        }

        public void ApplyBindingToPlayer(StoryScenePlayer player, StorySceneBinding binding)
        {
            // Rewires the scene's callbacks to this player, so a reused instance still reports to
            // OnCompleteScene and OnFinal.
            player.Initialize(OnCompleteScene, OnFinal);
            // Director time is in seconds, so a Time of 2.5 starts the scene 2.5 seconds into its
            // timeline. Evaluate then applies that frame without playing.
            player.Director.time = binding.Time;
            // Here _currentScenePlayer is the same object as player, because every path in
            // LoadOrTransit assigns it before calling back.
            _currentScenePlayer.Evaluate();
        }

        public void Resume()
        {
            _currentScenePlayer.Resume();
        }

        /// <summary>
        /// callback sets up the player once it is current; complete runs once it is fully shown,
        /// which after a transition is FullDuration later.
        /// </summary>
        public void LoadOrTransit(StorySceneBinding binding, Action<StoryScenePlayer> callback,
            Action<StoryScenePlayer> complete)
        {
            // With no scene on screen yet, the scene is loaded and both callbacks run at once,
            // with no transition.
            if (_currentSceneBinding == null)
            {
                _currentScenePlayer = LoadScene(binding.ScenePath, true);
                callback?.Invoke(_currentScenePlayer);
                complete?.Invoke(_currentScenePlayer);
                return;
            }

            // With the same prefab path, the live instance is reused and only its start time and
            // pause state change.
            if (binding.ScenePath == _currentSceneBinding.ScenePath)
            {
                callback?.Invoke(_currentScenePlayer);
                complete?.Invoke(_currentScenePlayer);
                return;
            }

            StoryTransition transition = _transition;
            transition.gameObject.SetActive(true);
            // Frees assets that are no longer referenced before the next scene prefab is loaded.
            Resources.UnloadUnusedAssets();
            GC.Collect();
            
            GameObject current = _currentScenePlayer.gameObject;
            StoryScenePlayer next = LoadScene(binding.ScenePath, true);
            // The new scene is loaded hidden (camera off, zero scale) and frozen on its evaluated
            // frame, while the old scene stays visible under the transition.
            next.Camera.enabled = false;
            next.transform.localScale = Vector3.zero;
            next.Evaluate();
            next.Pause();
            transition.TweenIn(() =>
            {
                current.transform.localScale = Vector3.zero;
                _currentScenePlayer = next;
                next.transform.localScale = Vector3.one;
                next.Camera.enabled = true;
                callback.Invoke(next);
            }, () =>
            {
                // After FullDuration the scene gets its play state, the old instance is destroyed
                // and the transition is hidden again.
                complete.Invoke(next);
                current.gameObject.SafeDestroy();
                _transition.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Called by the scene's micro-scene completion. With scenes left, the next one plays
        /// without the forced pause; otherwise the binding is reported as done.
        /// </summary>
        private void OnCompleteScene()
        {
            if (!_scenes.Any())
            {
                _onComplete?.Invoke();
                return;
            }

            PlayNextSceneBinging(false);
        }

        /// <summary>
        /// Clears the handler after forwarding it, so the caller hears the final completion at most
        /// once until SetCallbacks runs again.
        /// </summary>
        private void OnFinal()
        {
            _onFinal?.Invoke();
            _onFinal = null;
        }

        /// <summary>
        /// Scenes are parented under this player with a reset transform; state sets whether the new
        /// object starts active.
        /// </summary>
        public StoryScenePlayer LoadScene(string path, bool state)
        {
            StoryScenePlayer prefab = ResourcesProxy.Load<StoryScenePlayer>(path);
            StoryScenePlayer scene = InstantiateProxy.Inst(prefab, transform);
            scene.transform.Reset();
            scene.gameObject.SetActive(state);
            return scene;
        }

        /// <summary>
        /// Unlike scenes, the transition is instantiated without this player as its parent.
        /// </summary>
        public StoryTransition LoadTransition(string path, bool state)
        {
            StoryTransition prefab = ResourcesProxy.Load<StoryTransition>(path);
            StoryTransition scene = InstantiateProxy.Inst(prefab);
            scene.transform.Reset();
            scene.gameObject.SetActive(state);
            return scene;
        }

        public void UnloadCurrentScene()
        {
            _currentScenePlayer.gameObject.SafeDestroy();
            _currentScenePlayer = null;
        }
    }
}
