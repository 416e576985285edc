/*
 * Game-data entry holding nine string values, one per named scenario field. Neither validation
 * step checks any of them, so empty or missing values are accepted.
 */
namespace Welrafen.MCMU.GD
{
    public class BundleBankScenariosTemplate : GameDataTemplateBase
    {
        public readonly string NoSubNoPay;
        public readonly string SubNoPay;
        public readonly string NoSubLowPay;
        public readonly string SubLowPay;
        public readonly string HighPay;
        public readonly string FullNoSubNoPay;
        public readonly string FullNoSubPay;
        public readonly string FullSubNoPay;
        public readonly string FullSubPay;

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
