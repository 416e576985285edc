/*
 * Root analytics event that holds only a type string, set once at construction.
 */
namespace Analytics.Events
{
    public class BaseEvent
    {
        public readonly string Type;

        protected BaseEvent(string type)
        {
            Type = type;
        }
    }
}
