/*
 * Requirement met only while no offer in the player's offer state has this id; an empty offer list
 * passes.
 */
using System.Linq;

namespace Welrafen.MCMU.GD
{
public class GDRequirementFirstTimeOffer : IGDRequirementBase
{
    private string offerId;
    
    public GDRequirementFirstTimeOffer(string id)
    {
        offerId = id;
    }
    
    public bool Check(GameData gameData, PlayerProgress playerProgress)
    {
        return playerProgress.OffersState.Offers.All(o => o.Id != offerId);
    }
}
}
