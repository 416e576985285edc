/*
 * Expedition dialogue window that plays a queue of phrases one at a time. Initialize clones the
 * given container, shows the first phrase without animation, and sets veil, dark veil and next
 * button from disableShadow. Each Next click drops the head phrase and shows the following one
 * with the "Single" animation. On the last phrase, or on Skip, the window closes and the stored
 * callback fires once. For each phrase, the speaker is lit and named, the other character is
 * darkened and unnamed, and the text is localized and typed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using UI.Core.Popup;
using Helpers.Log;
using LoadableContent.Expeditions;
using Newtonsoft.Json.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using static Welrafen.MCMU.GD.DialogueTemplate;
using CharacterPosition = Welrafen.MCMU.GD.DialogueTemplate.CharacterPosition;

namespace UI.DialoguesUI
{
    public class ExpeditionsDialoguesUI : WindowUIBase, IExitGameBlocker, IAlwaysVisibleUI
    {
        /// <summary>
        /// Prepended to the character id to form the name label's localization key, e.g. "Guide"
        /// becomes "character.name.Guide".
        /// </summary>
        private const string CHARACTER_NAME_PREFIX = "character.name.";

        [SerializeField]
        TMPro.TextMeshProUGUI _dialogueText;

        [SerializeField]
        TextConsoleSimulator _textAnimator;

        /// <summary>
        /// Remaining phrases; index 0 is the one on screen, and ToNext removes it.
        /// </summary>
        List<IDialogueTemplate> _queue;

        [SerializeField]
        protected DialogueCharacterContainer _left;
        [SerializeField]
        protected DialogueCharacterContainer _right;
        [SerializeField]
        Animator _animator;

        [SerializeField]
        Transform _tailRoot;

        [SerializeField]
        GameObject go_name_left;

        [SerializeField]
        LocalizedTextModule lbl_name_left;

        [SerializeField]
        GameObject go_name_right;

        [SerializeField]
        LocalizedTextModule lbl_name_right;

        protected ExpeditionModel _model;

        private Action _callback;

        /// <summary>
        /// The {0} placeholder is passed on to DialogueCharacterContainer.Set. Subclasses can
        /// override this to use another folder.
        /// </summary>
        protected virtual string CharacterPrefabsRoot
        {
            get { return "Assets/Events/Expedition/" + _model.TemplateID + "/Prefabs/UI/Dialogues/{0}.prefab"; }
        }

        /// <summary>
        /// Any position other than Left maps to the right container.
        /// </summary>
        private DialogueCharacterContainer GetContainer(CharacterPosition position)
        {
            return position == CharacterPosition.Left ? _left : _right;
        }

        [SerializeField] UI.Core.Popup.Veil _veil;

        /// <summary>
        /// Order matters. _model is stored before Set because loading characters reads
        /// CharacterPrefabsRoot, which uses _model.TemplateID. Clear runs before the new phrase so
        /// both sides start empty. disableShadow hides the veil, the dark veil and the next button
        /// together.
        /// </summary>
        public virtual void Initialize(ExpeditionModel model, Welrafen.MCMU.GD.DialogueContainer dialogueContainer, Action callback, bool disableShadow = false)
        {
            base.Initialize();

            SetPhysicalClosable(false);

            _model = model;
            _callback = callback;

            Clear();

            // The container must hold at least one phrase, because Set reads _queue[0] straight
            // away.
            Set(dialogueContainer.Clone() as Welrafen.MCMU.GD.DialogueContainer);

            SetDarkVeilEnabled(!disableShadow);

            if (_veil != null)
            {
                _veil.gameObject.SetActive(!disableShadow);
            }

            if (_btnNext != null)
            {
                _btnNext.gameObject.SetActive(!disableShadow);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if(_textAnimator.gameObject.activeInHierarchy)
                _textAnimator.Animate();
        }

        /// <summary>
        /// The field is cleared before invoking, so the callback runs at most once even if
        /// OnComplete is reached again from inside it.
        /// </summary>
        public void OnComplete()
        {
            if (_callback != null)
            {
                var callback = _callback;
                _callback = null;
                callback?.Invoke();
            }
        }

        [SerializeField] private GameObject _btnNext;

        /// <summary>
        /// Passing null data empties each side and hides its name. The null checks skip sides whose
        /// containers are not assigned.
        /// </summary>
        [Button]
        public void Clear()
        {
            if (_left != null)
                Set(null, CharacterPosition.Left, false);
            if (_right != null)
                Set(null, CharacterPosition.Right, false);
        }

        #region User Input

        void Set(Welrafen.MCMU.GD.DialogueContainer data)
        {
            _queue = data.List;
            LogData(data);
            UpdateState(true);
        }

        static void LogData(Welrafen.MCMU.GD.DialogueContainer data)
        {
        }

        /// <summary>
        /// init is true only for the first phrase; it skips the "Single" animation and makes
        /// darkening instant. The tail is shown only for phrases without a character modifier.
        /// </summary>
        void UpdateState(bool init)
        {
            if (!init)
                _animator.Play("Single");

            var item = _queue[0];
            Set(item, init);

            SetText(item);

            SetTail(item.GetModifier == CharacterModifer.None, item.GetPosition);
        }

        protected virtual void SetTail(bool state, CharacterPosition position)
        {
            if (_tailRoot != null)
            {
                _tailRoot.gameObject.SetActive(state);
                // A scale of (-1,1,1) mirrors the tail horizontally when the speaker is not on the
                // left.
                _tailRoot.localScale = position == CharacterPosition.Left ? Vector3.one : new Vector3(-1, 1, 1);
            }
        }

        CharacterPosition Revert(CharacterPosition position)
        {
            return position == CharacterPosition.Left ? CharacterPosition.Right : CharacterPosition.Left;
        }

        /// <summary>
        /// data must be an Expeditions.Narrative.Phrase, or the cast throws. The active character
        /// is loaded with its name and lit. The other character is loaded, unnamed and darkened
        /// only when it exists and its id is not "None"; otherwise that side is not touched here.
        /// </summary>
        public void Set(IDialogueTemplate data, bool instant)
        {
            var phrase = (Expeditions.Narrative.Phrase)data;

            var current = Set(phrase.ActiveCharacter, phrase.ActiveCharacter.GetPosition, true);
            if (instant)
            {
                current.SetDarknessInstant(false);
            }
            else
            {
                current.SetDarkness(false);
            }


            if (phrase.NonAtiveCharacter != null && phrase.NonAtiveCharacter.GetCharacter != "None")
            {
                var old = Set(phrase.NonAtiveCharacter, phrase.NonAtiveCharacter.GetPosition, false);

                if (instant)
                {
                    old.SetDarknessInstant(true);
                }
                else
                {
                    old.SetDarkness(true);
                }
            }
        }

        /// <summary>
        /// Loads the character into the container for position. The name is shown only when data is
        /// non-null and showName is true; in every other case that side's name is hidden, which is
        /// how Clear and the non-active character lose their labels.
        /// </summary>
        public DialogueCharacterContainer Set(IDialogueTemplate data, CharacterPosition position, bool showName)
        {
            var container = GetContainer(position); 
            container.Set(data, CharacterPrefabsRoot);
            
            if (data != null && showName)
            {
                SetName(position, data.GetCharacter, true);
                return container;
            }
            SetName(position, null, false);
            
            return container;

        }
        #endregion

        #region Pseudo Actions
        /// <summary>
        /// Plays the next sound, then closes when one phrase or fewer is left, otherwise advances.
        /// For example, with 3 queued phrases two clicks advance and the third closes the window.
        /// </summary>
        [UIAction]
        public void OnNextClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.dialogues_next, 1f));
            if (_queue.Count <= 1)
            {
                Complete();
                return;
            }
            ToNext();
        }

        [UIAction]
        public void OnSkipClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.dialogues_next, 1f));
            Complete();
        }

        /// <summary>
        /// Only reached with at least two phrases, so after removal index 0 still exists for
        /// UpdateState.
        /// </summary>
        void ToNext()
        {
            _queue.RemoveAt(0);
            UpdateState(false);
        }

        /// <summary>
        /// Localizes through LocaleManager when an instance exists and otherwise shows the raw
        /// text. Typing starts only while the animator object is active; OnEnable starts it later.
        /// </summary>
        protected virtual void SetText(IDialogueTemplate data)
        {
            if (LocaleManager.InstanceExists())
            {
                var texlt = LocaleManager.Instance.Localize(data.GetText);
                _dialogueText.text = texlt;
            }
            else
                _dialogueText.text = data.GetText;

            if (_textAnimator.gameObject.activeInHierarchy)
                _textAnimator.Animate();
        }

        /// <summary>
        /// OnComplete is handed to Close, so the stored callback runs from Close's completion
        /// callback.
        /// </summary>
        void Complete()
        {
            Close(() => { OnComplete(); });
        }

        /// <summary>
        /// An empty name leaves the label's key as it was but still sets visibility, so hiding a
        /// side never changes its text.
        /// </summary>
        private void SetName(CharacterPosition position, string characterName, bool isActive)
        {
            if (position == CharacterPosition.Left)
            {
                if (!string.IsNullOrEmpty(characterName) && lbl_name_left != null)
                {
                    lbl_name_left.UpdateKey(CHARACTER_NAME_PREFIX + characterName);
                }

                if (go_name_left != null)
                {
                    go_name_left.SetActive(isActive);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(characterName) && lbl_name_right != null)
                {
                    lbl_name_right.UpdateKey(CHARACTER_NAME_PREFIX + characterName);
                }

                if (go_name_right != null)
                {
                    go_name_right.SetActive(isActive);
                }
            }
        }

        #endregion
    }
}
