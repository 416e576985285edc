/*
 * Shows the WorldLabelUI for a given world prefab id and index. When that UI calls back, it marks
 * the current comic as completed, saves progress and resumes the event chain with a
 * StandardChainResumer.
 */
namespace SelfOrderableEventChain.Entries
{
    using Weldavo.Core.Singleton;
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using SelfOrderableEventChain.Resumers;
    using Town.Management;

    internal class CurrentWorldLabel : ChainEntryStandard
    {
        /// <summary>
        /// Both values come from the constructor and are passed unchanged to
        /// WorldLabelUI.Initialize.
        /// </summary>
        private readonly string _worldPrefabId;
        private readonly int _worldIndex;

        public CurrentWorldLabel(string worldPrefabId, int worldIndex) : base(ChainEntryId.popup_CURRENT_WORLD_LABEL)
        {
            _worldPrefabId = worldPrefabId;
            _worldIndex = worldIndex;
        }

        public override void OnEnter()
        {
            // Initialize returns the UI, so ShowWindow chains on it. The callback sets
            // CurrentComicsCompleted, the same flag CurrentComics sets.
            UiManager.GetOrCreateUi<UI.ComicsPlayerUI.WorldLabelUI>(this.GameSession).Initialize(_worldPrefabId, _worldIndex, () =>
            {
                this.GameSession.PlayerProgress.ComicsState.CurrentComicsCompleted = true;
                this.GameSession.PlayerProgress.SavePlayerProgress(false);
                this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            })
            .ShowWindow();
        }

        public override bool IsInstant() => false;
    }
}
