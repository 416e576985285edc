/*
 * Runs a dialogue window that steps through a queue of lines, each tied to a character on the left
 * or right. Initialize clears both slots, works on a clone of the given container, switches to
 * dialogue music, and shows the first line with instant tinting. Each click removes the front line
 * and redraws. The speaker is shown at full brightness, and the following line's character is
 * loaded into its own side. On the last line, or on skip, the window sends a dialogue-completion
 * command for the container's index, closes, restores town music, and runs the caller's callback
 * once. First-session funnel analytics are sent only when firstDialog is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Weldavo.Core.Extensions;
using Welrafen.Analytics;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using Helpers;
using Helpers.Log;
using Sirenix.OdinInspector;
using SWS;
using TMPro;
using UnityEngine;

namespace UI.DialoguesUI
{
    public class DialoguesUI : WindowUIBase, IExitGameBlocker
    {
        [SerializeField]
        private TextMeshProUGUI _dialogueText;
        [SerializeField]
        private TextConsoleSimulator _textAnimator;
        
        /// <summary>
        /// Consumed from the front: index 0 is the line on screen and index 1 is the line that
        /// comes next.
        /// </summary>
        private List<IDialogueTemplate> _queue;

        [SerializeField] private DialogueCharacterContainer _left;
        [SerializeField] private DialogueCharacterContainer _right;
        [SerializeField] private Animator _animator;
        [SerializeField] private Transform _tailRoot;
        [SerializeField] private GameObject _micLeft;
        [SerializeField] private GameObject _micRight;
        private int _currentStep = 0;
        /// <summary>
        /// Set only when a session exists, it is the first session, and the container's
        /// AfterLevelComplete is 0.
        /// </summary>
        private bool firstDialog = false;

        private DialogueCharacterContainer GetContainer(DialogueTemplate.CharacterPosition position)
        {
            return position == DialogueTemplate.CharacterPosition.Left ? _left : _right;
        }

        private Action _callback;
        private int _cotainerIndex = -1;

        public WindowUIBase Initialize(DialogueContainer dialogueContainer, Action callback)
        {
            Initialize();
            SetPhysicalClosable(false);
            _callback = callback;
            // Clear runs before Set, and firstDialog is computed before Set because Set already
            // logs the DialogStarted funnel event.
            Clear();
            firstDialog = GameSession != null && GameSession.firstSession && dialogueContainer.AfterLevelComplete == 0;
            Set(dialogueContainer.Clone() as DialogueContainer);
            _cotainerIndex = dialogueContainer.Index;
            _currentStep = 0;
            if (GameSession != null)
            {
                GameSession.SoundController.StopMusic(AudioClipName.town, true);

                GameSession.SoundController.PlayMusic(AudioClipName.music_dialogues, false, true, true);
            }

            return this;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _textAnimator.Animate();
        }

        public void OnComplete()
        {
            if (GameSession != null)
            {
                GameSession.SoundController.StopMusic(AudioClipName.music_dialogues, true);
                GameSession.SoundController.PlayMusic(AudioClipName.town,true,true,false);
            }
            
            if (_callback != null)
            {
                // The field is nulled before the call, so the callback runs at most once even if
                // OnComplete is reached again.
                var call = _callback;
                _callback = null;
                call?.Invoke();
            }
        }

        [Button]
        public void Clear()
        {
            // Passing null makes each container clear its character.
            Set(null as DialogueTemplate, DialogueTemplate.CharacterPosition.Left);
            Set(null as DialogueTemplate, DialogueTemplate.CharacterPosition.Right);
        }

        private void Set(DialogueContainer data)
        {
            _queue = data.List;
            LogData(data);
            if (firstDialog)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.DialogStarted,null));
            }
            UpdateState(true);
        }

        private static void LogData(DialogueContainer data)
        {
            var log = new StringBuilder().AppendLine("-New data------------");
            foreach (var dialogueTemplate in data.List)
            {
                log.AppendLine(dialogueTemplate.ToString());
            }

            log.AppendLine("---------------------");
            LogHelper.Log(LogLevel.Debug, log.ToString());
        }

        /// <summary>
        /// On the first draw, init is true: the "Single" animation is skipped and darkness is
        /// applied instantly rather than tweened. This requires _queue to hold at least one line.
        /// Clicks only advance while more than one line remains, so that always holds.
        /// </summary>
        private void UpdateState(bool init)
        {
            if (!init)
            {
                _animator.Play("Single");
            }

            var current = _queue[0];
            Set(current, false, init);
            SetText(current);
            // The speech tail is shown only for lines with no modifier, and it is mirrored for the
            // right side. A microphone is shown only on the speaker's side, and only for Mic
            // lines.
            SetTail(current.GetModifier == DialogueTemplate.CharacterModifer.None, current.GetPosition);
            SetMic(current.GetModifier == DialogueTemplate.CharacterModifer.Mic, current.GetPosition);
            // On the last line the opposite slot is cleared, leaving only the speaker.
            if (_queue.Count < 2)
            {
                var revert = Revert(current.GetPosition);
                Set(null, revert);
                return;
            }

            var next = _queue[1];
            // The next line is loaded into its own side's container. It is dimmed when it is on
            // the opposite side. When it is on the speaker's side, it goes into the same container
            // lit.
            Set(next, current.GetPosition != next.GetPosition, init);
        }

        private void SetTail(bool state, DialogueTemplate.CharacterPosition position)
        {
            _tailRoot.gameObject.SetActive(state);
            _tailRoot.localScale = position == DialogueTemplate.CharacterPosition.Left
                ? Vector3.one
                : new Vector3(-1f, 1f, 1f);
        }

        private void SetMic(bool state, DialogueTemplate.CharacterPosition position)
        {
            _micLeft.SetActive(state && position == DialogueTemplate.CharacterPosition.Left);
            _micRight.SetActive(state && position == DialogueTemplate.CharacterPosition.Right);
        }

        private DialogueTemplate.CharacterPosition Revert(DialogueTemplate.CharacterPosition position)
        {
            return position == DialogueTemplate.CharacterPosition.Left
                ? DialogueTemplate.CharacterPosition.Right
                : DialogueTemplate.CharacterPosition.Left;
        }

        public void Set(IDialogueTemplate data, bool darkness, bool instant)
        {
            var container = GetContainer(data.GetPosition);
            // The container skips the reload when character, emotion and modifier match, so a
            // speaker who keeps talking keeps its instance and only its darkness changes.
            container.Set(data);
            if (instant)
            {
                container.SetDarknessInstant(darkness);
            }
            else
            {
                container.SetDarkness(darkness);
            }

            LogHelper.Log(LogLevel.Debug, data.ToString());
        }

        public void Set(DialogueTemplate data, DialogueTemplate.CharacterPosition position)
        {
            GetContainer(position).Set(data);
        }

        [UIAction]
        public void OnNextClick()
        {
            UIEventManager.OnEvent(new PlaySound(AudioClipName.dialogues_next,1f));
            // For example, with three lines, two clicks advance and the third click completes.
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
            if (firstDialog)
            {
                // _currentStep counts lines already advanced past, so adding 1 gives the 1-based
                // line being skipped. Skipping on the first line reports 1.
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.DialogSkipped,_currentStep + 1));
            }
            UIEventManager.OnEvent(new PlaySound(AudioClipName.dialogues_next,1f));
            
            Complete();
        }

        private void ToNext()
        {
            _currentStep++;
            _queue.RemoveAt(0);
            UpdateState(false);
        }

        private void SetText(IDialogueTemplate data)
        {
            if (LocaleManager.InstanceExists())
            {
                var text = LocaleManager.Instance.Localize(data.GetText);
                _dialogueText.text = text;
            }
            else
            {
                _dialogueText.text = data.GetText;
            }

            // Text set while the window is inactive is animated later by OnEnable.
            if (gameObject.activeInHierarchy)
            {
                _textAnimator.Animate();
            } 

        }

        private void Complete()
        {
            if (firstDialog)
            {
                AnalyticsEventManager.LogEvent(new FirstSessionFunnelEvent(FirstSessionFunnelEvent.FirstSessionStep.DialogFinished,null));
            }
            
            if (GameSession != null)
            {
                GameSession.CommandProcessor.Execute(new CompleteDialoguesCommand(new List<int>() { _cotainerIndex }));
            }

            // OnComplete runs only after the close has finished, so music and the callback switch
            // after the window is gone.
            Close(() =>
            {
                OnComplete();
            });

        }
    }
}
