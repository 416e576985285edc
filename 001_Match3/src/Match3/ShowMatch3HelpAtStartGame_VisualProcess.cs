/*
 * Visual side of the start-of-game help. Its constructor opens the help window right away when
 * asked, choosing the expedition variant when the match-3 context has an active expedition model
 * and the plain variant otherwise. It reports itself as blocking while any of the listed help or
 * goals windows is visible, and does nothing on enter, update or exit.
 */
using Welrafen.MCMU.GD;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;
using System;
using System.Collections.Generic;
using UI.LevelGoalsUI;
using UI.Match3HelpUI;

namespace Match3
{
    public class ShowMatch3HelpAtStartGame_VisualProcess : VisualProcessBase
    {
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

        private readonly List<Type> _list = new List<Type>() { typeof(Match3HelpUI), typeof(ExpeditionsMatch3HelpUIBase), typeof(LevelGoalsUI), typeof(ExpeditionsLevelGoalsUI) };

        // constructors
        public ShowMatch3HelpAtStartGame_VisualProcess(GameSession gameSession, bool openWindow, Match3HelpTemplate helpTemplate, int duration) : base(duration)
        {
            // The window opens in the constructor, not in DoOnEnter, so it appears as soon as the
            // logic process creates this visual.
            if (openWindow)
            {
                var expeditionModel = M3Core.Instance.Match3Context.GetActiveContentModel<ExpeditionModel>();
                if (expeditionModel != null)
                    ExpeditionsMatch3HelpUI.Open(expeditionModel, helpTemplate, gameSession);
                else
                    Match3HelpUI.Open(helpTemplate, gameSession);
            }
        }

        // override methods
        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
