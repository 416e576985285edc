/*
 * Offer requirement kinds counting up from 1, covering first-time, level-count, paid-amount and
 * A/B test history checks.
 */
namespace Welrafen.MCMU.GD {
    public enum OfferRequirementType {
        FirstTimeOfferRequirement = 1,
        CompletedLevelsCountRequirement,
        MinAvailableLevelsRequirement,
        MinCompletedLevelsCountRequirement,
        MaxCompletedLevelsCountRequirement,
        PaidAmountRequirement,
        CleanABTestHistoryRequirement,
        HasABTestsInHistoryRequirement,
        DoesntHaveABTestsInHistoryRequirement,
        CompletedLevelsCountExactlyRequirement
    }
}
