/*
 * A command that adds a new offer pack to the player's progress for a given trigger and announces
 * it to the UI. GetPreconditionFuncs returns three deferred checks on the same data Execute uses;
 * Execute picks a template, stamps its activation time and appends the new state to the offers
 * list.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;

public class SpawnNewOfferPackCommand : CommandBase
{
	public readonly OfferTriggerType Trigger;

	public SpawnNewOfferPackCommand(OfferTriggerType trigger)
	{
		Trigger = trigger;
	}

	public override IEnumerable<RequirementCheckFunc> GetPreconditionFuncs(GameData gameData, PlayerProgress playerProgress)
	{
        // The lambdas capture gameData, playerProgress and Trigger, so each check reads the values
        // current when it is invoked, not when the list is built.
        List<RequirementCheckFunc> result = new List<RequirementCheckFunc>
        {
		    new RequirementCheckFunc(() => RequirementChecks.CheckNoActiveOfferPack(playerProgress), RequirementCheckFailureBehavior.Continue),
		    new RequirementCheckFunc(() => RequirementChecks.CheckOfferPackIsNotOnCooldown(playerProgress), RequirementCheckFailureBehavior.Continue),
		    new RequirementCheckFunc(() => RequirementChecks.CheckAnyOfferPackCanBeSpawned(gameData, playerProgress, Trigger), RequirementCheckFailureBehavior.Continue),
        };

        return result;
	}

	public override void Execute(GameData gameData, PlayerProgress playerProgress)
	{
		OfferPackTemplate newOfferPack = OffersHelper.GetNewOfferPackToSpawn(gameData, playerProgress, Trigger);

		OfferPackDataState newOfferPackState = new OfferPackDataState(newOfferPack.Id);
		newOfferPackState.ActivatedSec = TimeHelper.NowTotalSeconds();

		playerProgress.OffersState.Offers.Add(newOfferPackState);

		UIEventManager.OnEvent(new OfferSpawnedEvent(newOfferPackState.Id));
	}

	/// <summary>
	/// Yields the command's full type name followed by a trailing comma and space; Trigger is not
	/// included.
	/// </summary>
	public override string Serialize()
	{
		return string.Format("CommandName: {0}, ",
			GetType());
	}

	protected override Dictionary<string, object> DoSerializeForCustomEvent()
	{
		Dictionary<string, object> attributes = new Dictionary<string, object>();
		return attributes;
	}
}
