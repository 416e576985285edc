/*
 * Plain data record of an id, a level structure and an amount. ConsumableChangeInfo overwrites all
 * three fields at once, with game defaulting to null and amount to 0.
 */
namespace Welrafen.Bugaga
{
    public class ConsumableChangedInfo
    {
        public const string REAL_SPENT = "real_spent";
        public const string RUBY_BUY = "ruby_buy";

        public string id;
        public ILevelStructure game;
        public int amount;

        public ConsumableChangedInfo()
        {
        }

        public void ConsumableChangeInfo(string id, ILevelStructure game = null, int amount = 0)
        {
            this.id = id;
            this.game = game;
            this.amount = amount;
        }
    }
}
