/*
 * Carries the array of house chest reward templates as an A/B test configuration.
 */
using UnityEngine;
using Welrafen.MCMU.GD;

public class HouseChestsABTestConfig : IABTestConfig
{
    public HouseChestRewardTemplate[] chestsConfig;
}
