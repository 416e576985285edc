using System;
using Match3;
using Weldavo.Core;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using UnityEngine;

namespace UI.Match3HelpUI
{
    /// <summary>
    /// The help of one match-3 mechanic: its description and its help animation (the prefab
    /// Help/PREF_Help_Anim_{VisualId}) under HelpRoot. Closing it gives the input back to the level.
    /// </summary>
    public class Match3HelpUI : WindowUIBase
    {
        public MechanicsLibrary Data;

        public LocalizedTextModule DescriptionLocalizer;

        public Transform HelpRoot;

        private MechanicsLibrary.TechnicData _currentData;
        private GameObject _help;

        public static void Open(int level, GameSession gameSession)
        {
            var ui = UiManager.GetOrCreateUi<Match3HelpUI>(gameSession);
            ui.Initialize();
            ui.SetData(MechanicDescriptionManager.Get(level));
            ui.ShowWindow();
        }

        public static void Open(Match3HelpTemplate helpTemplate, GameSession gameSession)
        {
            var ui = UiManager.GetOrCreateUi<Match3HelpUI>(gameSession);
            ui.Initialize();
            ui.SetData(helpTemplate.MechanicId);
            ui.ShowWindow();

            gameSession.PlayerProgress.Match3HelpState.OnHelpShowed(helpTemplate);
        }

        private void SetData(string id)
        {
            SetData(Data.List.First(technicData => technicData.Id.Equals(id, StringComparison.OrdinalIgnoreCase)));
        }

        protected virtual void SetData(MechanicsLibrary.TechnicData data)
        {
            if (_currentData == data)
            {
                return;
            }

            _currentData = data;
            DescriptionLocalizer.UpdateKey(data.DescriptionKey);

            Unload();
            var prefab = ResourcesProxy.Load<GameObject>($"Help/PREF_Help_Anim_{data.VisualId}");
            if (prefab != null)
            {
                _help = InstantiateProxy.Inst(prefab, HelpRoot);
                _help.SetActive(true);
            }
        }

        [UIAction]
        public void OnOkClick()
        {
            Close();
        }

        public override void Close()
        {
            base.Close();

            if (M3Core.Instance != null)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new EnableInput_LogicProcess());
            }
        }

        private void Unload()
        {
            if (_help != null)
            {
                Destroy(_help);
                _help = null;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Unload();
            _currentData = null;
        }
    }
}
