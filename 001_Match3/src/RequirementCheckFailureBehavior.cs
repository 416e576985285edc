/// <summary>
/// What to do when a requirement check fails: Continue is 0, Stop is 1.
/// </summary>
public enum RequirementCheckFailureBehavior
{
	Continue = 0,
	Stop = 1,
}
