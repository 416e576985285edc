/// <summary>
/// Событие, возникающее при попадании в банк (использую для оценки времени, проведённого в магазине перед покупкоё)
/// </summary>
public class BankEvent : BaseActionEvent
{
    /// <summary>
    /// Passes every argument unchanged, so this event is also sent under ACTION_OCCURED.
    /// </summary>
    public BankEvent(string actionType, int level = 0, string customParam = "") : base(actionType, level, customParam)
    {
    }
}
