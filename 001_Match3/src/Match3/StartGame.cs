/*
 * Shows the level-goals popup at the start of a level. There is one pair of processes for regular
 * levels and one for expedition levels, and the pairs differ only in the popup type. Each logic
 * process sets a 2 s timer, and its visual process opens the goals popup through the Match3
 * context, keeps the UI handed back by the callback, plays the goals sound, and closes the popup
 * on exit if it is still visible. The blocking properties keep each process blocking until the
 * popup exists and, on the logic side, has reached Hidden, or on the visual side, has left
 * Visible.
 */
using Events.UIEvents;

namespace Match3
{
    public class StartGame_LogicProcess : LogicProcessBase
    {
        private readonly GameSession _gameSession;

        public override bool IsBlockingProcess
        {
            get
            {
                var st = UiManager.GetUI<UI.LevelGoalsUI.LevelGoalsUI>(false);
                // Blocks while the popup is not found or is in any state other than Hidden.
                return st == null || st.State != UiBase.UIBaseState.Hidden;
            }
        }

        public StartGame_LogicProcess(GameSession gameSession)
        {
            _gameSession = gameSession;
            SetTimer(2.0f);
        }
        
        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new StartGame_VisualProcess(_gameSession, this.ProcessTimer.Duration);
        }
    }

    public class StartGame_VisualProcess : VisualProcessBase
    {
        private UI.LevelGoalsUI.LevelGoalsUI _startTaskUI;

        public override bool IsBlockingProcess
        {
            get
            {
                // Blocks until the popup callback has supplied the UI, then only while its state
                // is exactly Visible.
                if (_startTaskUI == null)
                    return true;
                
                return _startTaskUI.State == UiBase.UIBaseState.Visible;
            }
        }

        public StartGame_VisualProcess(GameSession gameSession, int duration) : base(duration)
        {
            var m3Context = M3Core.Instance.Match3Context;
            // The callback result is cast to the regular goals UI type, which throws if another UI
            // type is delivered.
            m3Context.OpenLevelGoalsPopup(ui => _startTaskUI = (UI.LevelGoalsUI.LevelGoalsUI)ui);
            
            UIEventManager.OnEvent(new PlaySound(AudioClipName.goals_win));
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            // Relies on the callback having set _startTaskUI before exit, and closes only a popup
            // still in the Visible state.
            if (_startTaskUI.State == UiBase.UIBaseState.Visible)
                _startTaskUI.Close();
        }
    }
    
    /// <summary>
    /// Works like StartGame_LogicProcess but checks the expeditions goals UI type.
    /// </summary>
    public class StartExpeditionsGame_LogicProcess : LogicProcessBase
    {
        private readonly GameSession _gameSession;

        public override bool IsBlockingProcess
        {
            get
            {
                var st = UiManager.GetUI<UI.LevelGoalsUI.ExpeditionsLevelGoalsUI>(false);
                return st == null || st.State != UiBase.UIBaseState.Hidden;
            }
        }

        public StartExpeditionsGame_LogicProcess(GameSession gameSession)
        {
            _gameSession = gameSession;
            SetTimer(2.0f);
        }
        
        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new StartGameExpeditions_VisualProcess(_gameSession, this.ProcessTimer.Duration);
        }
    }

    public class StartGameExpeditions_VisualProcess : VisualProcessBase
    {
        private UI.LevelGoalsUI.ExpeditionsLevelGoalsUI _startTaskUI;

        public override bool IsBlockingProcess
        {
            get
            {
                if (_startTaskUI == null)
                    return true;
                
                return _startTaskUI.State == UiBase.UIBaseState.Visible;
            }
        }

        public StartGameExpeditions_VisualProcess(GameSession gameSession, int duration) : base(duration)
        {
            var m3Context = M3Core.Instance.Match3Context;
            // Uses the same OpenLevelGoalsPopup call as the regular version; only the cast type
            // differs.
            m3Context.OpenLevelGoalsPopup(ui => _startTaskUI = (UI.LevelGoalsUI.ExpeditionsLevelGoalsUI)ui);
            
            UIEventManager.OnEvent(new PlaySound(AudioClipName.goals_win));
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            if (_startTaskUI.State == UiBase.UIBaseState.Visible)
                _startTaskUI.Close();
        }
    }
}
