/*
 * Base class for HUD widget modules. Initialize stores the session for subclasses, can start a
 * countdown on the Timer using a 72-hour duration format, and activates the object. GetVisualPivot
 * returns the assigned pivot, or the widget's own transform when none is set.
 */
using System;
using UI.Common.Timer;
using UI.Components.Module;
using UnityEngine;
using Utils.LocaleData;
using static Utils.TimeFormat;

namespace UI.Widgets
{
    public class Widget : UIModule
    {
        [SerializeField] private Transform _visualPivot;
        
        public const string ROOT = "Prefabs/UI/Widgets";

        public const string MAIN = "main_widgets";
        public const string SIDE = "side_widgets";

        public TimerComponentProxy Timer;
        protected GameSession GameSession;

        public Transform GetVisualPivot()
        {
            if (!_visualPivot)
            {
                return this.transform;
            }

            return _visualPivot;
        }

        protected void Initialize(GameSession session, Func<long> countdown = null)
        {
            GameSession = session;

            // A countdown starts only when both a Timer reference and a countdown function are
            // present. If either is missing, the timer is left untouched.
            if (Timer != null && countdown != null)
            {
                Timer.Formatter = (time) => SecondsToDurationTimer72Hour(time).Localize();
                Timer.Countdown(countdown);
            }

            // The object is activated even when no countdown was set up.
            this.gameObject.SetActive(true);
        }

        // Shows or hides the widget in the HUD (SetWidgetState).
        public void SetState(bool state)
        {
            this.gameObject.SetActive(state);
        }
        
        [UIAction]
        public virtual void OnClick()
        {
            // Subclasses that override OnClick call this base to play the click sound of the
            // current FSM state. GameSession must have been set by Initialize first.
            GameSession.FSM.State.PlayButtonSound();
        }
    }
}
