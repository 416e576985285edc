/*
 * Sweeps all offer-pack states and finishes those whose time has run out; it has no preconditions.
 * For each OfferPackDataState in the player's offers, ShouldBeFinished checks activity and then
 * expiry against the pack's template from GameData. Each pack that qualifies gets FinishedSec set
 * to now and an OfferFinishedEvent with reason Expired.
 */
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using UnityEngine;

/// <summary>
/// Finishes all packs that expired and are not finished
/// </summary>
public class FinishExpiredOfferPacksCommand : CommandBase
{
    public FinishExpiredOfferPacksCommand()
    {
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        List<RequirementCheck> ret = new List<RequirementCheck>();

        return ret;
    }

    public override void Execute(GameSession gameSession)
    {
        GameData gameData = gameSession.GameData;
        PlayerProgress playerProgress = gameSession.PlayerProgress;
        var packsStates = playerProgress.OffersState.Offers.OfType<OfferPackDataState>();
        foreach (OfferPackDataState packState in  packsStates)
        {
            if (ShouldBeFinished(gameData, packState))
            {
                packState.FinishedSec = TimeHelper.NowTotalSeconds();
                Events.UIEvents.UIEventManager.OnEvent(new OfferFinishedEvent(packState.Id, OfferFinishReason.Expired));
            }
        }
    }

    private bool ShouldBeFinished(GameData gameData, OfferPackDataState state)
    {
        //если оффер не активен, то никаких действий от него не требуется
        if (!state.IsActive())
        {
            return false;
        }
        
        // Expiry is ActivatedSec plus the template's DurationSec: activated at 1000 with duration
        // 3600, the pack stays open at 4599 and is finished from 4600 on, since reaching the sum
        // counts as expired.
        OfferPackTemplate template = gameData.GetOfferPackTemplate(state.Id);
        
        //оффер ещё не истек, ничего не делаем
        if (TimeHelper.NowTotalSeconds() < (state.ActivatedSec + template.DurationSec))
        {
            return false;
        }
        
        return true;
    }

    public override string Serialize()
    {
        return string.Format("CommandName: {0}, ", this.GetType());
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var ret = new Dictionary<string, object>();
        return ret;
    }
}
