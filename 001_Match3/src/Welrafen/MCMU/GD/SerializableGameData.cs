/*
 * Holds the game's configuration as readonly arrays of templates and decides whether that set is
 * usable. IsValid checks the required arrays one after another and returns false at the first one
 * that fails. ConvertingOffersContainer only has to be non-null. ABTests, AdsSettings,
 * CrossPromoSettings and SelfOrderableEventChainEntries are reported when null or empty but never
 * make validation fail. All messages go through the private Log helper.
 */
using GameEvents.Puzzle.Logic;
using ConvertingOffer;
using UnityEngine;
using Utils;

namespace Welrafen.MCMU.GD
{
    public class SerializableGameData
    {
        public readonly GameSettingTemplate[] GameSettingsTemplates;

        public readonly ItemTemplate[] ItemTemplates;

        public readonly TrickTemplate[] TrickTemplates;

        public readonly ShopOfferTemplate[] ShopOfferTemplates;

        public readonly InAppProductTemplate[] InAppProductTemplates;

        public readonly OfferPackTemplate[] OfferPackTemplates;

        public readonly DialogueTemplate[] DialogueTemplates;

        public readonly RateAppTemplate[] RateAppTemplates;

        public readonly StartBoosterTemplate[] StartBoostersTemplates;


        public readonly FortuneWheelElementTemplate[] FortuneWheelTemplates; 
        
        public readonly FortuneWheelScenarioTemplate[] FortuneWheelScenariosTemplates;
        
        public readonly FortuneWheelSettingTemplate[] FortuneWheelSettings;
        
        /// <summary>
        /// Unlike the other required arrays, this one is checked only for null, so a zero-length
        /// array still passes IsValid.
        /// </summary>
        public readonly ConvertingOffersContainer[] ConvertingOffersContainer;
        
        public readonly HouseChestRewardTemplate[] HouseChestRewardTemplates;

        public readonly BundleBankTemplate[] BundleBankTemplates;

        public readonly BundleBankScenariosTemplate[] BundleBankScenarioTemplates;

        public readonly AirBalloonSettingTemplate[] AirBalloonSettingsTemplates;

        public readonly AirBalloonLevelTemplate[] AirBalloonLevelsTemplates;

        public readonly Match3HelpTemplate[] Match3HelpTemplates;

        public readonly ABTestTemplate[] ABTests;

        public readonly PuzzleConfig[] PuzzlesTemplates;

        public readonly CrossPromoSettingsTemplates[] CrossPromoSettings;

        public readonly SelfOrderableEventChainEntry[] SelfOrderableEventChainEntries;

        public readonly AdSettingTemplate[] AdsSettings;

        public readonly UnfoldedBundleBankTemplate[] UnfoldedBundleBankTemplates;
        
        public readonly FoldedBundleBankTemplate[] FoldedBundleBankTemplates;
        
        /// <summary>
        /// The _WithSub and Expeditions arrays reuse the folded and unfolded bank template types
        /// but are separate required arrays, and each is checked on its own.
        /// </summary>
        public readonly UnfoldedBundleBankTemplate[] UnfoldedBundleBankTemplates_WithSub;
        
        public readonly FoldedBundleBankTemplate[] FoldedBundleBankTemplates_WithSub;
        
        public readonly UnfoldedBundleBankTemplate[] ExpeditionsUnfoldedBundleBankTemplates;
        
        public readonly FoldedBundleBankTemplate[] ExpeditionsFoldedBundleBankTemplates;
        
        /// <summary>
        /// The checks short-circuit in the order written. For example, if TrickTemplates is empty,
        /// only the TrickTemplate message is logged and false is returned. The arrays after it are
        /// then not examined at all, so one run reports at most one missing required array.
        /// </summary>
        public bool IsValid()
        {
            if (ErrorAndLogEmpty(GameSettingsTemplates))
                return false;
            if (ErrorAndLogEmpty(ItemTemplates))
                return false;
            if (ErrorAndLogEmpty(TrickTemplates))
                return false;
            if (ErrorAndLogEmpty(ShopOfferTemplates))
                return false;
            if (ErrorAndLogEmpty(InAppProductTemplates))
                return false;
            if (ErrorAndLogEmpty(DialogueTemplates))
                return false;
            if (ErrorAndLogEmpty(RateAppTemplates))
                return false;
            if (ErrorAndLogEmpty(StartBoostersTemplates))
                return false;


            if (ErrorAndLogEmpty(FortuneWheelTemplates))
                return false;
            if (ErrorAndLogEmpty(FortuneWheelScenariosTemplates))
                return false;
            if (ErrorAndLogEmpty(FortuneWheelSettings))
                return false;

            // A null check only: an empty ConvertingOffersContainer array is accepted here.
            if (ErrorAndLogNull(ConvertingOffersContainer))
                return false;
            
            if (ErrorAndLogEmpty(BundleBankTemplates))
                return false;
            if (ErrorAndLogEmpty(BundleBankScenarioTemplates))
                return false;

            if (ErrorAndLogEmpty(HouseChestRewardTemplates))
                return false;

            if (ErrorAndLogEmpty(AirBalloonSettingsTemplates))
                return false;
            if (ErrorAndLogEmpty(AirBalloonLevelsTemplates))
                return false;

            if (ErrorAndLogEmpty(Match3HelpTemplates))
                return false;

            if (ErrorAndLogEmpty(PuzzlesTemplates))
                return false;

            if (ErrorAndLogEmpty(UnfoldedBundleBankTemplates))
                return false;
            
            if (ErrorAndLogEmpty(FoldedBundleBankTemplates))
                return false;

            if (ErrorAndLogEmpty(UnfoldedBundleBankTemplates_WithSub))
                return false;
            
            if (ErrorAndLogEmpty(FoldedBundleBankTemplates_WithSub))
                return false;

            if (ErrorAndLogEmpty(ExpeditionsUnfoldedBundleBankTemplates))
                return false;
            
            if (ErrorAndLogEmpty(ExpeditionsFoldedBundleBankTemplates))
                return false;
            
            // Not critical, persists for backwards compatibility
            LogEmpty(ABTests);

            // Like ABTests, these three arrays are only logged, so IsValid can still return true
            // when any of them is null.
            LogEmpty(AdsSettings);
            LogEmpty(CrossPromoSettings);
            LogEmpty(SelfOrderableEventChainEntries);

            return true;
        }

        /// <summary>
        /// Returns true when the array is unusable, so callers read true as "invalid". T is the
        /// element type, and the message ends in True for null and False for a zero-length array,
        /// which tells the two cases apart.
        /// </summary>
        private static bool ErrorAndLogEmpty<T>(T[] array)
        {
            if (array == null || array.Length == 0)
            {
                Log($"{typeof(T)} error {array == null}");
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Same as ErrorAndLogEmpty, except that a zero-length array counts as valid.
        /// </summary>
        private static bool ErrorAndLogNull<T>(T[] array)
        {
            if (array == null)
            {
                Log($"{typeof(T)} error {array == null}");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Logs the same null or empty condition but returns nothing, so it can never affect the
        /// result of IsValid.
        /// </summary>
        private static void LogEmpty<T>(T[] array)
        {
            if (array == null || array.Length == 0)
            {
                Log($"{typeof(T)} is empty {array == null}");
            }
        }

        private static void Log(string log)
        {
        }
    }
}
