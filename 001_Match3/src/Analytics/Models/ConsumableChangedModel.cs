/*
 * Plain data holder for a consumable change: an id, an optional match-3 context and an amount. The
 * context and amount default to null and 0. RUBY_BUY and REAL_SPENT are id constants.
 */
using Match3;

namespace Analytics.Models {
  public class ConsumableChangedModel {
    public const string RUBY_BUY = "ruby_buy";
    public const string REAL_SPENT = "real_spent";

    public string id;
    public Match3ContextBase match3Context;
    public int amount;

    public ConsumableChangedModel(string id, Match3ContextBase match3Context = null, int amount = 0) {
      this.id = id;
      this.match3Context = match3Context;
      this.amount = amount;
    }
  }
}
