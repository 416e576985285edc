/*
 * Speech-bubble variant of the expedition dialogue window. Besides the base text, it has a second
 * right-hand text with its own typing animator. Only the speaking side's character and text are
 * shown. Each phrase's vertical position moves the whole bubble root under a top, centre or bottom
 * anchor, and bubble prefabs come from a per-expedition Bubbles folder.
 */
using UnityEngine;
using TMPro;
using LoadableContent.Expeditions;
using Weldavo.Core.Helpers;

namespace UI.DialoguesUI
{
    public class ExpeditionsBubbleUI : ExpeditionsDialoguesUI
    {
        [SerializeField]
        TextMeshProUGUI _dialogueText_Right;

        [SerializeField]
        TextConsoleSimulator _textAnimator_Right;

        [SerializeField]
        GameObject _textRoot_Left;
        [SerializeField]
        GameObject _textRoot_Right;

        [SerializeField]
        RectTransform _root;
        [SerializeField]
        RectTransform _top;
        [SerializeField]
        RectTransform _center;
        [SerializeField]
        RectTransform _bottom;

        [SerializeField]
        GameObject _btnNext_Right;

        /// <summary>
        /// Same pattern as the base path, but pointing at the Bubbles folder with a "_Bubble"
        /// suffix. The {0} placeholder is left for DialogueCharacterContainer.Set, which receives
        /// this string.
        /// </summary>
        protected override string CharacterPrefabsRoot
        {
            get { return "Assets/Events/Expedition/" + _model.TemplateID + "/Prefabs/UI/Dialogues/Bubbles/{0}_Bubble.prefab"; }
        }

        /// <summary>
        /// Runs the base setup first, then hides the right-hand next button together with the
        /// shadow, just as the base does for its own next button.
        /// </summary>
        public override void Initialize(ExpeditionModel model, Welrafen.MCMU.GD.DialogueContainer dialogueContainer, System.Action callback, bool disableShadow = false)
        {
            base.Initialize(model, dialogueContainer, callback, disableShadow);

            if (_btnNext_Right != null)
            {
                _btnNext_Right.SetActive(!disableShadow);
            }
        }

        /// <summary>
        /// Both flags are false whenever state is false, and the base passes false for any phrase
        /// with a character modifier. In that case both character containers and both text roots
        /// are hidden. This runs after the base has loaded the characters, so it overrides their
        /// visibility.
        /// </summary>
        protected override void SetTail(bool state, Welrafen.MCMU.GD.DialogueTemplate.CharacterPosition position)
        {
            var isLeft = state && position == Welrafen.MCMU.GD.DialogueTemplate.CharacterPosition.Left;
            var isRight = state && position == Welrafen.MCMU.GD.DialogueTemplate.CharacterPosition.Right;

            _left.gameObject.SetActive(isLeft);
            _textRoot_Left.SetActive(isLeft);

            _right.gameObject.SetActive(isRight);
            _textRoot_Right.SetActive(isRight);
        }

        /// <summary>
        /// Writes the same line, localized the same way, into the right-hand text, then re-parents
        /// the bubble. A vertical position other than Top, Center or Bottom leaves _root where it
        /// was.
        /// </summary>
        protected override void SetText(Welrafen.MCMU.GD.IDialogueTemplate data)
        {
            base.SetText(data);

            if (Welrafen.MCMU.Managers.LocaleManager.LocaleManager.InstanceExists())
            {
                var text = Welrafen.MCMU.Managers.LocaleManager.LocaleManager.Instance.Localize(data.GetText);
                _dialogueText_Right.text = text;
            }
            else
                _dialogueText_Right.text = data.GetText;

            // Typing starts only while the window is active; OnEnable starts it later otherwise.
            if (gameObject.activeInHierarchy)
                _textAnimator_Right.Animate();

            if (data.GetVerticalPosition == Welrafen.MCMU.GD.DialogueTemplate.CharacterVerticalPosition.Top)
            {
                _root.SetParentAndReset(_top);
            }
            else if (data.GetVerticalPosition == Welrafen.MCMU.GD.DialogueTemplate.CharacterVerticalPosition.Center)
            {
                _root.SetParentAndReset(_center);
            }
            else if (data.GetVerticalPosition == Welrafen.MCMU.GD.DialogueTemplate.CharacterVerticalPosition.Bottom)
            {
                _root.SetParentAndReset(_bottom);
            }
        }

        /// <summary>
        /// Restarts the right-hand typing only when its text root is shown, which is when a
        /// right-side speaker is active.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (_textRoot_Right.gameObject.activeInHierarchy)
                _textAnimator_Right.Animate();
        }
    }
}
