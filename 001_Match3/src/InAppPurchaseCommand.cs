/*
 * Records a completed real-money purchase in the player's payment statistics. The Stop
 * precondition requires the in-app template to exist. Execute takes the template's price, counts
 * subscriptions as 0, updates the total, last, maximum, date, game time and purchase count,
 * appends a pay log entry and sets the first-payment flag. It then logs the whole payment state as
 * JSON. It grants no rewards.
 */
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Mocks;
using LoadableContent.Expeditions.Resources;
using Newtonsoft.Json;
using UnityEngine;
using Utils;

public class InAppPurchaseCommand : CommandBase
{
   private readonly string _payload;
   private readonly string _templateId;

   public InAppPurchaseCommand(string templateId, string payload)
   {
      _templateId = templateId;
      _payload = payload;
   }

   public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData,
      PlayerProgress playerProgress)
   {
      return new List<RequirementCheck>
      {
         new RequirementCheck(() => RequirementChecks.InAppProductExists(gameData, _templateId),
            RequirementCheckFailureBehavior.Stop)
      };
   }

   public override void Execute(GameSession gameSession)
   {
      var product = gameSession.GameData.GetInAppProductTemplate(_templateId);
      var price = product.Price;
      // A subscription still increments RealSpentCount and adds a pay log, but with a price of 0.
      if (product.Type == InAppType.Subscription)
         price = 0;

      // The int casts truncate. A price of 4.99 adds 4 to the sum and sets 4 as last, while the
      // pay log keeps the uncast 4.99.
      gameSession.PlayerProgress.PaymentsState.RealSpentSum += (int)price;
      gameSession.PlayerProgress.PaymentsState.RealSpentDate = TimeMachine.NowUnixSeconds(true);
      // TimeInGame is the counter that CommandProcessor advances before each command.
      gameSession.PlayerProgress.PaymentsState.RealSpentGameTime = gameSession.PlayerProgress.TimeInGame;
      gameSession.PlayerProgress.PaymentsState.RealSpentLast = (int)price;
      // The uncast price is compared with the stored maximum, so 4.99 beats a stored 4 and is
      // stored again as 4.
      if(price>gameSession.PlayerProgress.PaymentsState.RealSpentMax)
         gameSession.PlayerProgress.PaymentsState.RealSpentMax = (int)price;
      gameSession.PlayerProgress.PaymentsState.RealSpentCount++;
      PayLog paylog = new PayLog {InnAppId = _templateId, ProductId = product.AppPID, Usd = price, Timestamp = TimeMachine.NowUnixSeconds(true)};
      gameSession.PlayerProgress.PaymentsState.paylogs.Add(paylog);
      if (!gameSession.PlayerProgress.hasFirstPayment)
      {
         gameSession.PlayerProgress.hasFirstPayment = true;
      }

      Debug.Log(JsonHelper.SerializeToString(gameSession.PlayerProgress.PaymentsState, Formatting.None));
   }

   public override string Serialize()
   {
      return $"CommandName: {GetType()} , ProductId: {_templateId}";
   }

   protected override Dictionary<string, object> DoSerializeForCustomEvent()
   {
      var customParams = new Dictionary<string, object>();
      // The analytics key keeps the field's underscore name.
      customParams.Add("_templateId", _templateId);

      return customParams;
   }
}
