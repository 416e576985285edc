/*
 * Debug browser for match-3 help pages. On enable it keeps only the enabled entries of the
 * MechanicsLibrary. Previous and Next step a wrapping index through them, and the label shows the
 * selected entry's VisualId. OpenWindow opens that page in the expedition help UI when an
 * expedition model is loaded, and in the regular help UI otherwise. Reset clears the record of
 * helps already shown.
 */
using Weldavo.Core.Extensions;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;
using System;
using System.Collections.Generic;
using UI.Match3HelpUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    class HelpDebugPanel : DebugMenuPanel
    {
        public MechanicsLibrary Data;
        public Text IndexText;

        public List<MechanicsLibrary.TechnicData> List;

        private int _currentIndex = 0;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Rebuilt on each enable, so library changes appear the next time the panel opens;
            // _currentIndex keeps its value.
            List = Data.List.Where((data, i) => data.Enabled).ToList();
            UpdateView();
        }

        [UIAction]
        public void Previous()
        {
            _currentIndex--;
            // Wraps from the first entry to the last; with three entries, index 0 becomes 2.
            if (_currentIndex < 0)
            {
                _currentIndex = List.Count - 1;
            }

            UpdateView();
        }

        [UIAction]
        public void Next()
        {
            _currentIndex++;
            // Wraps from the last entry back to 0.
            if (_currentIndex >= List.Count)
            {
                _currentIndex = 0;
            }

            UpdateView();
        }

        public void UpdateView()
        {
            var data = GetData();
            IndexText.text = $"Open {data.VisualId}";
        }

        [UIAction]
        public void OpenWindow()
        {
            var data = GetData();
            var expeditionModel = GameSession.ContentManager.GetModel<ExpeditionModel>();
            if (expeditionModel != null)
            {
                // VisualId holds a 1-based number as text, so "3" opens help index 2.
                ExpeditionsMatch3HelpUI.Open(expeditionModel, int.Parse(data.VisualId) - 1, GameSession);
            }
            else
            {
                Match3HelpUI.Match3HelpUI.Open(int.Parse(data.VisualId) - 1, GameSession);
            }
            
            HideWindow();
        }

        private MechanicsLibrary.TechnicData GetData()
        {
            return List[_currentIndex];
        }

        [UICallback]
        public void Reset()
        {
            GameSession.PlayerProgress.Match3HelpState.DBG_ClearShowedHelps();
        }
    }
}
