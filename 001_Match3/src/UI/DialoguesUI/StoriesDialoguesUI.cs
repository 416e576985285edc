/*
 * Story dialogue window that plays a queue of phrases like the expedition dialogue, without
 * character containers. It points a speech tail at a position supplied by the caller. Every Next
 * click is reported with the seconds since TweenIn. Force completion closes the window and raises
 * StoryForceComplete instead of calling back, and Escape counts as Next.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using UI.Core.Popup;
using Events.UIEvents;
using System;
using UnityEngine.UI;
using DG.Tweening;
using Weldavo.Core.Helpers;
using Helpers.Log;
using System.Text;
using Welrafen.MCMU.Managers.LocaleManager;
using UniRx;

namespace UI.DialoguesUI
{
    public class StoriesDialoguesUI : WindowUIBase, IExitGameBlocker, IAlwaysVisibleUI
    {
        [UnityEngine.SerializeField]
        TMPro.TextMeshProUGUI _dialogueText;

        [UnityEngine.SerializeField]
        TextConsoleSimulator _textAnimator;

        List<IDialogueTemplate> _queue;

        [UnityEngine.SerializeField]
        UnityEngine.Animator _animator;

        Action _callback;

        [UnityEngine.SerializeField]
        UnityEngine.Transform _tale;
        [UnityEngine.SerializeField]
        UnityEngine.Transform _leftBorder;
        [UnityEngine.SerializeField]
        UnityEngine.Transform _rightBorder;
        [UnityEngine.SerializeField]
        UnityEngine.Transform _leftTail;
        [UnityEngine.SerializeField]
        UnityEngine.Transform _rightTail;

        /// <summary>
        /// Time.time recorded in TweenIn; Next events report the seconds elapsed since this moment.
        /// </summary>
        private float _showTime;

        /// <summary>
        /// The container must hold at least one phrase, since Set reads the head at once. The tail
        /// is positioned on the following frame through UniRx's Observable.NextFrame, after this
        /// method has returned.
        /// </summary>
        public WindowUIBase Initialize(DialogueContainer dialogueContainer, UnityEngine.Vector2 targetViewportPosition, Action callback)
        {
            base.Initialize();

            SetPhysicalClosable(false);

            _callback = callback;

            Set(dialogueContainer.Clone() as DialogueContainer);

            Observable.NextFrame().Subscribe(unit => { SetTailPosition(targetViewportPosition); });

            return this;
        }

        public override void TweenIn()
        {
            base.TweenIn();
            _showTime = UnityEngine.Time.time;
        }

        [UIAction]
        public void OnForceComplete()
        {
            // Closes without running the stored callback; StoryForceComplete is raised from
            // Close's completion callback instead.
            Close(() => UIEventManager.OnEvent(new StoryForceComplete()));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable restarts typing of the current text.
            _textAnimator.Animate();
        }

        /// <summary>
        /// Clears the field before invoking, so the callback runs at most once.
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

        /// <summary>
        /// An x of exactly 0 hides all three tails. Between the border transforms' x positions the
        /// centre tail is shown and moved to posX, mirrored when posX is at or right of the screen
        /// middle; outside them, the left or right edge tail shows. Example with borders at 100 and
        /// 900 on a 1000-wide screen: x=50 shows the left tail, x=300 shows the centre tail
        /// unmirrored at 300, and x=700 shows it mirrored.
        /// </summary>
        public void SetTailPosition(UnityEngine.Vector2 screenPosition)
        {
            float posX = screenPosition.x;

            if (posX == 0)
            {
                _tale.gameObject.SetActive(false);
                _leftTail.gameObject.SetActive(false);
                _rightTail.gameObject.SetActive(false);
                return;
            }

            bool aligned = posX >= _leftBorder.position.x && posX <= _rightBorder.position.x;

            _leftTail.gameObject.SetActive(!aligned && posX < _leftBorder.position.x);
            _rightTail.gameObject.SetActive(!aligned && posX > _rightBorder.position.x);
            _tale.gameObject.SetActive(aligned);

            if (aligned == false)
                return;

            _tale.localScale = posX < (ScreenHelper.width / 2f) ? UnityEngine.Vector3.one : new UnityEngine.Vector3(-1, 1, 1);

            posX = UnityEngine.Mathf.Clamp(posX, _leftBorder.position.x, _rightBorder.position.x);
            _tale.position = _tale.position.WithX(posX);
        }

        #region User Input

        void Set(DialogueContainer data)
        {
            _queue = data.List;
            LogData(data);
            UpdateState(true);
        }

        /// <summary>
        /// Writes every phrase of the new container between two separator lines as a single Debug
        /// log entry.
        /// </summary>
        static void LogData(DialogueContainer data)
        {
            var sb = new StringBuilder().AppendLine("-New data------------");
            foreach (var item in data.List)
                sb.AppendLine(item.ToString());
            sb.AppendLine("---------------------");
            LogHelper.Log(LogLevel.Debug, sb.ToString());
        }

        /// <summary>
        /// init is true only for the first phrase and skips the "Single" animation. The head phrase
        /// is passed to Set. When a second phrase exists, it is passed too, with darkness true if
        /// its speaker is on the other side.
        /// </summary>
        void UpdateState(bool init)
        {
            if (!init)
                _animator.Play("Single");

            var item = _queue[0];
            var darkness = false;
            Set(item, darkness, init);

            SetText(item);

            if (_queue.Count < 2)
                return;

            var next = _queue[1];
            darkness = item.GetPosition != next.GetPosition;

            Set(next, darkness, init);
        }

        public void Set(IDialogueTemplate data, bool darkness, bool instant)
        {
            Helpers.Log.LogHelper.Log(Helpers.Log.LogLevel.Debug, data.ToString());
        }

        #endregion

        #region Pseudo Actions
        /// <summary>
        /// Both events are raised before the queue check, so the closing click is reported too. For
        /// example, TweenIn at 10.0 s and a click at 13.5 s give Duration 3.5.
        /// </summary>
        [UIAction]
        public void OnNextClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.dialogues_next, 1f));
            UIEventManager.OnEvent(new StoriesDialoguesUINext(UnityEngine.Time.time - _showTime));
            if (_queue.Count <= 1)
            {
                Complete();
                return;
            }
            ToNext();
        }

        void ToNext()
        {
            _queue.RemoveAt(0);
            UpdateState(false);
        }

        void SetText(IDialogueTemplate data)
        {
            if (LocaleManager.InstanceExists())
            {
                var texlt = LocaleManager.Instance.Localize(data.GetText);
                _dialogueText.text = texlt;
            }
            else
                _dialogueText.text = data.GetText;

            if (gameObject.activeInHierarchy)
                _textAnimator.Animate();
        }

        void Complete()
        {
            Close(OnComplete);
        }
        #endregion

        /// <summary>
        /// Each Escape press while this component is enabled acts as a Next click, including
        /// closing on the last phrase.
        /// </summary>
        void Update()
        {
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
                OnNextClick();
        }

        #region Event Types
        /// <summary>
        /// UI event carrying the seconds between the window's TweenIn and a Next click.
        /// </summary>
        public class StoriesDialoguesUINext : UIEventBase
        {
            public readonly float Duration;
            public StoriesDialoguesUINext(float duration)
            {
                Duration = duration;
            }
        }

        /// <summary>
        /// Raised when a force-complete close finishes; it carries no data.
        /// </summary>
        public class StoryForceComplete : UIEventBase
        {

        }

        #endregion
    }
}
