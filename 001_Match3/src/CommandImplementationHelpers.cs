/*
 * Small value types used by commands: Price pairs an item id with a count, and RequirementCheck
 * pairs a deferred check function with what to do when the check fails.
 */
using System;

public class Price
{
    public readonly string ItemId;
    public readonly int Count;

    public Price(string itemId, int count)
    {
        ItemId = itemId;
        Count = count;
    }
}

public class RequirementCheck
{
    public readonly Func<RequirementCheckResult> CheckFunc;
    public readonly RequirementCheckFailureBehavior FailureBehavior;

    public RequirementCheck(Func<RequirementCheckResult> func, RequirementCheckFailureBehavior failureBehavior)
    {
        CheckFunc = func;
        FailureBehavior = failureBehavior;
    }
}
