/*
 * Waits while a match-3 help or level goals window is open at the start of a game. Each instance
 * runs a one-second timer, and its visual process opens the help window only when openWindow is
 * true. On exit, if any listed window is still visible, it starts a new instance with openWindow
 * false, so the check repeats every second until all of those windows are closed.
 */
using Welrafen.MCMU.GD;
using System;
using System.Collections.Generic;
using UI.LevelGoalsUI;
using UI.Match3HelpUI;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;

namespace Match3
{
    public class ShowMatch3HelpAtStartGame_LogicProcess : LogicProcessBase
    {
        /// <summary>
        /// This is checked on every read: it returns true while any of the four listed window types
        /// is visible.
        /// </summary>
        public override bool IsBlockingProcess
        {
            get
            {
                foreach (var type in _list)
                {
                    if (UiManager.IsTypeVisible(type, true))
                        return true;
                }
                return false;
            }
        }

        private readonly List<Type> _list = new List<Type> { typeof(Match3HelpUI), typeof(ExpeditionsMatch3HelpUIBase), typeof(LevelGoalsUI), typeof(ExpeditionsLevelGoalsUI) };

        private readonly GameSession _gameSession;
        private readonly bool _openWindow;
        private readonly Match3HelpTemplate _helpTemplate;

        // constructors
        public ShowMatch3HelpAtStartGame_LogicProcess(GameSession gameSession, bool openWindow, Match3HelpTemplate helpTemplate)
        {
            _gameSession = gameSession;
            _openWindow = openWindow;
            _helpTemplate = helpTemplate;

            SetTimer(1f);
        }

        // override methods
        protected override void DoOnEnter()
        {
        }

        protected override void DoOnExit()
        {
            if (IsBlockingProcess)
                M3Core.Instance.ProcessManager.StartLogicProcess(new ShowMatch3HelpAtStartGame_LogicProcess(_gameSession, false, _helpTemplate));
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ShowMatch3HelpAtStartGame_VisualProcess(_gameSession, _openWindow, _helpTemplate, ProcessTimer.Duration);
        }
    }
}
