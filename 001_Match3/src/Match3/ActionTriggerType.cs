/*
 * Two triggers: OnEnable, the default at 0, and OnDisable at 1.
 */
namespace Match3 {
    public enum ActionTriggerType {
        OnEnable,
        OnDisable,
    }
}
