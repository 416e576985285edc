/*
 * Describes a user action for the event system. Every instance is raised under the single base
 * event type ACTION_OCCURED, and the specific kind is carried in actionType, using one of the
 * string constants declared here. The optional level and customParam fields add context. The
 * constructor is protected, so only subclasses can create these events.
 */
using Welrafen.Bugaga;

public class BaseActionEvent : BaseEvent
{
    public const string ACTION_OCCURED = "ACTION_OCCURED";
    public readonly int level;
    public readonly string actionType;
    public readonly string customParam;
    public const string ICON_CLICK = "ICON_CLICK";
    public const string BUTTON_CLICK = "BUTTON_CLICK";

    public const string CREATE = "CREATE";
    public const string SUCCESS = "SUCCESS";
    public const string SHOW = "SHOW";
    public const string FORCE_SHOW = "FORCE_SHOW";

    public const string RUBY_SPENT = "RUBY_SPENT";

    public const string CURRENCY_SPEND = "CURRENCY_SPEND";
    public const string CURRENCY_GOT = "CURRENCY_GOT";

    protected BaseActionEvent(string actionType, int level = 0, string customParam = "") : base(ACTION_OCCURED)
    {
        this.level = level;
        this.actionType = actionType;
        this.customParam = customParam;
    }
}
