/*
 * Records item-count changes as analytics rows and keeps a wallet snapshot of every item count up
 * to date. At construction it sends the current counts to the consumables and wallet tables, then
 * subscribes to UI events. Each ItemCountChangedEvent is sent through Track, which writes one row
 * to consumable_hoard or consumable_spend and then re-inserts the full wallet snapshot. Every send
 * goes through the session's wrapper with null-conditional calls, so nothing is sent while it is
 * missing.
 */
using System.Collections.Generic;
using Events.UIEvents;
using UnityEngine;

namespace Analytics.Tracker {
  public class ConsumableTracker : UIEventSubscriber {
    private readonly GameSession _session;
    /// <summary>
    /// Read on every use, so a wrapper replaced on the dispatcher is picked up; the dispatcher
    /// itself must exist.
    /// </summary>
    private StatSessionWrapper BGS => _session.BGSEventDispatcher.BGS;

    public ConsumableTracker(GameSession session) {
      _session = session;

      var consumables = ConstructConsumables();
      // user_fk is set after the item counts, so an item with the id "user_fk" would be
      // overwritten.
      consumables["user_fk"] = "$userID$";
      BGS?.CreateExtended(consumables, "consumables");
      BGS?.InsertExtended(consumables, "wallet");
      Subscribe();
    }

    protected override void OnUiEvent(UIEventBase e) {
      if (e is ItemCountChangedEvent itemCountChangedEvent)
        Track(itemCountChangedEvent.ID, itemCountChangedEvent.Delta, itemCountChangedEvent.Price, itemCountChangedEvent.Source);
    }

    /// <summary>
    /// The sign of amount picks the table, and its absolute value is stored. A delta of -5 gives
    /// amount "5" in consumable_spend, and 0 also goes to consumable_spend.
    /// </summary>
    public void Track(string consumable, int amount, int price = 0, string source = "unknown") {
      var data = new Dictionary<string, string>
      {
        ["user_fk"] = "$userID$",
        ["consumable"] = consumable,
        ["amount"] = Mathf.Abs(amount).ToString(),
        ["price"] = price.ToString(),
        ["payload"] = "0",
        ["usd_rating"] = "0",
        ["progress"] = _session.PlayerProgress.Match3ProgressState.CompletedLevelCount.ToString(),
        ["source"] = string.IsNullOrEmpty(source) ? "unknown" : source,
        ["game_mode"] = _session.FSM.State.GameMode,
        ["content_id"] = _session.FSM.State.ContentID,
        ["screen"] = _session.FSM.State.Screen
      };

      var context = _session.Match3ContextKeeper.Current;
      // Level fields are added only while a match-3 context exists; otherwise the row has no
      // game_id, group_id, level_id or version.
      if (context != null) {
        data["game_id"] = context.GameID.ToString();
        data["group_id"] = context.LevelStructure.GetGroupId();
        data["level_id"] = context.LevelStructure.GetLevelInd().ToString();
        data["version"] = context.LevelStructure.GetVersion().ToString();
      }

      BGS?.CreateExtended(data, amount > 0 ? "consumable_hoard" : "consumable_spend");

      // A fresh snapshot is built after each tracked change, so the wallet row reflects counts at
      // that moment.
      var globalConsumables = ConstructConsumables();
      globalConsumables["user_fk"] = "$userID$";
      BGS?.InsertExtended(globalConsumables, "wallet");
    }

    /// <summary>
    /// Maps each item state's Id to its Count as text; if two states share an Id, the later one
    /// wins.
    /// </summary>
    private Dictionary<string, string> ConstructConsumables() {
      var dict = new Dictionary<string, string>();

      foreach (var state in _session.PlayerProgress.Items.States) {
        dict[state.Id] = state.Count.ToString();
      }

      return dict;
    }
  }
}
