/*
 * Builds prefab paths for the current expedition template and asks UiManager to create each screen
 * in the model's game session, handing the created screen to an optional callback. Every path but
 * the loading screen's is formed from the template id, so each template supplies its own prefabs
 * under a shared folder layout. Prewarm requests a fixed set of screens with no callback.
 */
using System;
using Expeditions;
using UI;
using UI.Bank.BundleBankUI;
using UI.ExpeditionPopups;
using Utils;
using Expeditions.Tutorial;
using UI.GetLivesUI;
using LoadableContent.Expeditions.UI.Friends;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI;
using LoadableContent.Expeditions.UI.Building;
using LoadableContent.Expeditions.UI.Tournament;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;
using LoadableContent.Expeditions.UI.DynamiteBank;
using LoadableContent.Expeditions.UI.EnergyBank;

namespace Expeditions.Tools
{
    public partial class ExpeditionsUIHelper
    {
        private readonly ExpeditionModel _model;
        /// <summary>
        /// Taken once in the constructor, so a later change to the model's GameSession is not seen
        /// here.
        /// </summary>
        private readonly GameSession _gameSession;
        /// <summary>
        /// Read from the model on every call, unlike _gameSession, so paths follow the model's
        /// current template.
        /// </summary>
        private String TemplateID => _model.TemplateID;

        public ExpeditionsUIHelper(ExpeditionModel model)
        {
            _model = model;
            _gameSession = _model.GameSession;
        }

        /// <summary>
        /// Requests eleven screens with a null callback. The HUD, help, messenger, friends,
        /// tutorial, quests tutorial and tournament screens are not in this set.
        /// </summary>
        public void Prewarm()
        {
            GetAlertUI(null);
            GetBuildUI(null);
            GetBundleBankUI(null);
            GetDynamiteBankUI(null);
            GetEnergyBankUI(null);
            GetGenericHighlightUI(null);
            GetLivesUI(null);
            GetMatch3HelpLibraryUI(null);
            GetNoConnectionUI(null);
            GetStarsUI(null);
            GetStartStopUI(null);
        }
        
        public UIPath GetLoadingUIPath()
        {
            // Unlike the other paths, this one does not depend on TemplateID.
            return UIPath.FromPrefabName<ScreenUIBase>("PREF_UI_ExpeditionsLevelLoadingUI");
        }

        public UIPath GetHUDUIPath()
        {
            return GetUIPath("Expeditions_HUD");
        }

        public UIPath GetUIPath(String ui)
        {
            // The ui name is inserted verbatim, so a subfolder such as Tutorial/... works. With
            // template id Forest and ui Expeditions_HUD, the path is
            // Assets/Events/Expedition/Forest/Prefabs/UI/Expeditions_HUD.prefab. The path is typed
            // as ExpeditionsHUD whatever the screen is.
            return UIPath.FromPath<ExpeditionsHUD>("Assets/Events/Expedition/"+TemplateID+$"/Prefabs/UI/{ui}.prefab");
        }

        public void GetHUDUI(Action<ExpeditionsHUD> callback = null)
        {
            // Goes through GetHUDUIPath, so the HUD prefab is named Expeditions_HUD rather than
            // following the PREF_UI_ pattern of the other screens.
            UiManager.CreateUI(_gameSession, GetHUDUIPath(), callback);
        }

        public void GetBuildUI(Action<BuildUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsBuildUI"), callback);
        }

        public void GetEnergyBankUI(Action<EnergyBankUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsEnergyBankUI"), callback);
        }

        public void GetDynamiteBankUI(Action<DynamiteBankUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsDynamiteBankUI"), callback);
        }

        public void GetBundleBankUI(Action<ExpeditionsBundleBankUI> callback = null)
        {
            // Takes its path from GetBundleBankUIPath, so the path and the created screen cannot
            // diverge.
            UiManager.CreateUI(_gameSession, GetBundleBankUIPath(), callback);
        }

        /// <summary>
        /// Gives the bundle bank path on its own, as GetHUDUIPath does for the HUD.
        /// </summary>
        public UIPath GetBundleBankUIPath()
        {
            return GetUIPath("PREF_UI_ExpeditionsBundleBankUI");
        }

        public void GetStartStopUI(Action<ExpeditionsStartStopUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsStartStopUI"), callback);
        }

        public void GetMatch3HelpUI(Action<ExpeditionsMatch3HelpUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsMatch3HelpUI"), callback);
        }

        public void GetMatch3HelpLibraryUI(Action<ExpeditionsMatch3HelpLibraryUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsMatch3HelpLibraryUI"), callback);
        }

        public void GetNoConnectionUI(Action<ExpeditionsAlertUI> callback = null)
        {
            // Uses the same ExpeditionsAlertUI component as GetAlertUI, but loads its own prefab.
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsNoConnectionUI"), callback);
        }

        public void GetAlertUI(Action<ExpeditionsAlertUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsAlertUI"), callback);
        }

        public void GetMessengerUI(Action<UI.MessengerUI.ExpeditionsMessengerUI> callback = null)
        {
            // The component type is named by its full namespace, UI.MessengerUI.
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsMessengerUI"), callback);
        }

        public void GetLivesUI(Action<ExpeditionsGetLivesUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsGetLivesUI"), callback);
        }

        public void GetStarsUI(Action<ExpeditionsStarsUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsStarsUI"), callback);
        }

        public void GetExpeditionsFriendsUI(Action<ExpeditionsFriendsUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsFriendsUI"), callback);
        }

        public void GetTutorialUI( Action<TutorialUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsTutorialUI"), callback);
        }
        public void GetQuestsTutorialUI(Action<QuestsTutorialUI> callback = null)
        {
            // Tutorial prefabs sit in a Tutorial subfolder under the template's UI folder.
            UiManager.CreateUI(_gameSession, GetUIPath("Tutorial/PREF_UI_QuestsTutorialUI"), callback);
        }
        public void GetGenericHighlightUI(Action<GenericHighlightUI> callback = null)
        {
            // Also in the Tutorial subfolder; unlike the quests tutorial, it is part of Prewarm.
            UiManager.CreateUI(_gameSession, GetUIPath("Tutorial/PREF_UI_GenericHighlightUI"), callback);
        }

        public void GetTournamentWarningUI(Action<ExpeditionsTournamentWarningUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsTournamentWarningUI"), callback);
        }

        public void GetTournamentScoreUI(Action<ExpeditionsTournamentScoreUI> callback = null)
        {
            UiManager.CreateUI(_gameSession, GetUIPath("PREF_UI_ExpeditionsTournamentScoreUI"), callback);
        }
    }
}
