/*
 * Wraps one story scene's timeline: a PlayableDirector, the story behaviours found under it and a
 * camera. On each enable the behaviours are deactivated and given this player. The owning
 * StoryPlayer supplies two callbacks through Initialize: OnMicroSceneComplete reports the end of a
 * scene, and Complete reports the story's end once. Pause and Resume change the root playable's
 * speed instead of stopping the director, and editor buttons collect references and build a
 * default behaviour hierarchy.
 */
using System;
using Weldavo.Core.Helpers;
using Events.UIEvents;
using Stories.Behaviour;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace Stories
{
    public class StoryScenePlayer : MonoBehaviour
    {
        private Action _onCompleteScene;
        [SerializeField] public PlayableDirector Director;

        [InlineEditor(InlineEditorModes.GUIOnly, InlineEditorObjectFieldModes.Boxed)]
        public List<StoriesBehaviourBase> Behaviours = new List<StoriesBehaviourBase>();
        public UnityEngine.Camera Camera;
        private Action _onFinal;
        
        private void OnEnable()
        {
            Init();
        }

        public void Initialize(Action onComplete, Action onFinal)
        {
            _onCompleteScene = onComplete;
            _onFinal = onFinal;
        }

        public void OnBeginBehaviour(StoriesBehaviourBase segment)
        {
          
        }

        public void OnCompleteBehaviour(StoriesBehaviourBase segment)
        {
           
        }

        [Button]
        [DisableInEditorMode]
        public void Init()
        {
            if (!Application.isPlaying)
                return;

            // In play mode each behaviour starts inactive and holds a reference back to this
            // player.
            foreach (StoriesBehaviourBase behaviour in Behaviours)
            {
                behaviour.SetActivity(false);
                behaviour.SetPlayer(this);
            }
        }

        [Button]
        [DisableInEditorMode]
        public void Reset()
        {
            // Rewinds to time 0 and applies that frame immediately.
            Director.time = 0;
            Director.Evaluate();
        }

        [Button]
        [DisableInEditorMode]
        public void Evaluate()
        {
            Director.Evaluate();
        }

        [Button]
        [DisableInEditorMode]
        public void Pause()
        {
            // Speed 0 freezes the graph at its current time while it stays playing, so Resume's
            // speed 1 carries on from the same frame.
            Director.playableGraph.GetRootPlayable(0).SetSpeed(0);
        }

        [Button]
        [DisableInEditorMode]
        public void Resume()
        {
            Director.playableGraph.GetRootPlayable(0).SetSpeed(1);
            Director.Resume();
        }

        [Button]
        [DisableInEditorMode]
        public void Complete()
        {
            // _onFinal is cleared after it fires, so a second Complete reports nothing.
            Director.Pause();
            _onFinal?.Invoke();
            _onFinal = null;
        }

        [Button]
        [FoldoutGroup("Editor")]
        private void OnValidate()
        {
            // Fills a missing Director and Camera from this object and its children, including
            // inactive ones, and refills Behaviours from all children.
            if (Director == null)
                Director = GetComponent<PlayableDirector>();

            GetComponentsInChildren(true, Behaviours);

            if (Camera == null)
                Camera = GetComponentInChildren<UnityEngine.Camera>(true);
        }

        public void OnMicroSceneComplete()
        {
            _onCompleteScene?.Invoke();
        }

        [Button]
        [FoldoutGroup("Editor")]
        private void InitializeEditor()
        {
            // The "[Behaviours]" child acts as a marker: when it exists nothing is created, so
            // repeated clicks add no duplicate objects.
            string path = "[Behaviours]";
            if (transform.Find(path) != null)
            {
                return;
            }

            GameObject root = new GameObject(path);
            root.transform.SetParentAndReset(transform);
            Transform tr = root.transform;

            AddBehaviour<Complete>(tr);
            AddBehaviour<MicroSceneComplete>(tr);
            AddBehaviour<Pause>(tr);
            AddBehaviour<Resume>(tr);
            AddBehaviour<Complete>(tr);
            AddBehaviour<PlayMusic>(tr);

            // Rerunning OnValidate collects the newly added behaviours into Behaviours.
            OnValidate();
        }

        private void AddBehaviour<T>(Transform root) where T : StoriesBehaviourBase
        {
            // Each behaviour gets its own child object named after its type.
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.SetParentAndReset(root);
            go.AddComponent<T>();
        }

        public void PlaySound(string soundName)
        {
            // Sends the sound request as a PlaySound event through UIEventManager instead of
            // playing it here.
            UIEventManager.OnEvent(new PlaySound(soundName, 1f));
        }
    }
}
