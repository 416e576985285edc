/*
 * Bank entry with payment thresholds and a newline-separated list of bundle ids, which is parsed
 * on demand.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace Welrafen.MCMU.GD
{
    public class UnfoldedBundleBankTemplate : GameDataTemplateBase
    {
        public readonly int MinMaxPaymentDays;
        public readonly float MinMaxPayment;
        public readonly string BundlesIDs;
        private List<string> parsedBundlesIDs = null;

        /// <summary>
        /// Splits BundlesIDs on the first read and caches the result. Later reads return the same
        /// List instance, so changes a caller makes to it persist.
        /// </summary>
        public List<string> ParsedBundlesIDs
        {
            get
            {
                if (parsedBundlesIDs == null) parsedBundlesIDs = CommonUtils.Split(BundlesIDs, "\n").ToList();
                return parsedBundlesIDs;
            }
        }

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
