/*
 * Shared enter logic for building-opening entries. It marks the first building as animated in
 * tutorial state, raises an OpenBuildingEvent, and adds a HUD visibility behavior built with
 * false. That behavior is removed again in the building callback, just before the chain resumes.
 */
namespace SelfOrderableEventChain.Entries
{
    using Weldavo.UI;
    using Events.UIEvents;
    using Events.UIEvents.Town;
    using Resumers;
    using UI.TownMainUI;

    internal abstract class OpenBuildingBase : ChainEntryStandard
    {
        public override void OnEnter()
        {
            // A single instance is kept so that the same object added below can be removed in the
            // callback.
            var hudDisabled = new HUDUIVibilityBehavior(false);
            this.GameSession.PlayerProgress.TownTutorialState.SetFirstBuildingAnimated();
            UIEventManager.OnEvent(new OpenBuildingEvent(buildingId =>
            {
                UiManager.GetUI<TownMainUI>().HudVisibilityBehaviour.RemoveVibilityBehaviour(hudDisabled);
                this.GameSession.EventChainManager.ResumeChain(new StandardChainResumer());
            }));
            UIEventManager.OnEvent(new SetHUDVibilityEvent(hudDisabled));
            UiManager.GetUI<TownMainUI>().HudVisibilityBehaviour.AddVibilityBehaviour(hudDisabled);
        }

        public override bool IsInstant() => true;

        protected OpenBuildingBase(ChainEntryId id) : base(id)
        {
        }
    }
}
