/*
 * Sells expedition energy for rubies. The precondition checks that the player holds Price rubies.
 * Execute deducts them as a negative ruby reward, adds Count to the expedition's energy and raises
 * a UI event describing the change. The flow matches the dynamite purchase, except that energy is
 * changed directly on the expedition data and the UI event is raised here.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using Utils;

public class BuyEnergyCommand : CommandBase
{
   public int Count;
   public int Price;

   private readonly ExpeditionModel _expeditionModel;
   private GameSession _gameSession;

   public BuyEnergyCommand(int count, int price, ExpeditionModel expeditionModel, GameSession gameSession)
   {
      _gameSession = gameSession;
      _expeditionModel = expeditionModel;
      Count = count;
      Price = price;
   }

   public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
   {
       return new List<RequirementCheck>
       {
           new RequirementCheck(() =>
               {
                   // Uses the session given to the constructor, not the playerProgress argument.
                   var pp = _gameSession.PlayerProgress;
                   var dict = new Dictionary<string, int> {{Constants.Items.Ruby, Price}};
                   return RequirementChecks.CheckEnoughItems(pp, dict, true);
               },
               RequirementCheckFailureBehavior.Continue)
       };
   }

   public override void Execute(GameSession gameSession)
   {
      // Negating Price turns the reward into a charge; for Price 30 the ruby count drops by 30.
      var price = new Reward(RewardType.Item, Constants.Items.Ruby,
         -Price);
      RewardHelper.ApplyReward(
         gameSession.PlayerProgress,
         gameSession.GetState(),
         price, 0, "expedition_energy_bank"
      );
      _expeditionModel.ExpeditionData.Energy.Add(Count);
      // The event carries the added amount, the energy count read after Add, the ruby price and
      // the source. With 5 energy and Count 10, it reports 10 and 15.
      UIEventManager.OnEvent(new ItemCountChangedEvent(ExpeditionResource.Energy.ToString(), Count, _expeditionModel.ExpeditionData.Energy.GetCount(), Price, "expedition_energy_bank"));
    }

   public override string Serialize()
   {
      return $"CommandName: {GetType()}, Count: {Count}, Price: {Price}";
   }

   protected override Dictionary<string, object> DoSerializeForCustomEvent()
   {
      // Count and Price become the parameters of the analytics event sent by CommandProcessor.
      var customParams = new Dictionary<string, object>();
      customParams.Add("Count", Count);
      customParams.Add("Price", Price);

      return customParams;
   }
}
